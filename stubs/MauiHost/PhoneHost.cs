// Stand-in for the phone (Android and MAUI's platform layer), written for this project: runs the app and takes the user's commands.
using System.Globalization;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using BraceGUI;
using BraceServerInterface;
using BraceUtils;
using BraceVisualConcept;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace MauiHost;

/// <summary>
/// The phone: starts the app on its own main thread, prints the screen once the app is idle, and
/// carries out the commands `tap N`, `type N TEXT`, `back`, `photo PATH`, `screen`, `quit`.
/// Start and Do return what was printed for them (toast, browser and host lines, then the screen).
/// One host runs at a time; several may run one after another in one process.
/// </summary>
public sealed class PhoneHost
{
    static readonly TimeSpan IdleTimeout = TimeSpan.FromSeconds(120);

    readonly object printGate = new();
    readonly StringBuilder printed = new();
    TextWriter output;
    TextWriter consoleBefore;
    MainThread main;
    HostPhotoPicker photos;
    Window window;
    List<Target> targets = new();

    public string Start(string dataFolder, TextWriter output)
    {
        this.output = output;
        // Toasts are printed by the toolkit stand-in on standard output: route them to this host.
        consoleBefore = Console.Out;
        Console.SetOut(new LineWriter(line => { if (line.StartsWith("toast: ")) Print(line); else consoleBefore.WriteLine(line); }));
        HttpCounter.Listen();
        main = new MainThread(AppException);
        DispatcherProvider.SetCurrent(main);

        return Printed(() =>
        {
            main.Invoke(() =>
            {
                ResetProcessState();
                var fileSystem = new HostFileSystem(dataFolder);
                photos = new HostPhotoPicker();
                SetPlatform(typeof(FileSystem), "SetCurrent", fileSystem);
                SetPlatform(typeof(Browser), "SetDefault", new HostBrowser(Print));
                SetPlatform(typeof(MediaPicker), "SetDefault", photos);

                MauiApp mauiApp = MauiProgram.CreateMauiApp();
                var context = new MauiContext(new HostServices(mauiApp.Services, main));
                var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
                ((IElement)app).Handler = new HostAppHandler(context);
                window = (Window)((IApplication)app).CreateWindow(new ActivationState(context));
                ((IWindow)window).Created();
                ((IWindow)window).Activated();
            });
            PrintScreen();
        });
    }

    public string Do(string command)
    {
        command = command.Trim();
        if (command.Length == 0)
            return "";
        if (command == "quit")
        {
            Quit();
            return "";
        }
        return Printed(() =>
        {
            try { main.Invoke(() => Run(command)); }
            catch (HostError e) { Print("host: " + e.Message); }
            catch (Exception e) { AppException(e); }
            PrintScreen();
        });
    }

    /// <summary>The app leaves the screen (its window is stopped, so it saves its state) and the host ends.</summary>
    public void Quit()
    {
        if (main == null)
            return;
        main.Invoke(() => ((IWindow)window).Stopped());
        main.WaitIdle(IdleTimeout);
        main.Stop();
        DispatcherProvider.SetCurrent(null);
        Console.SetOut(consoleBefore);
        main = null;
    }

    void Run(string command)
    {
        Match m;
        if (command == "screen")
            return;
        if (command == "back")
            // The device's back button goes to the window's page, which hands it to the top page.
            window.Page.SendBackButtonPressed();
        else if ((m = Regex.Match(command, @"^photo\s+(.+)$")).Success)
        {
            if (!File.Exists(m.Groups[1].Value))
                throw new HostError("no file " + m.Groups[1].Value);
            photos.Photo = Path.GetFullPath(m.Groups[1].Value);
        }
        else if ((m = Regex.Match(command, @"^tap\s+(\S+)$")).Success)
            Tap(Element(m.Groups[1].Value));
        else if ((m = Regex.Match(command, @"^type\s+(\S+)(?: (.*))?$")).Success)
            Type(Element(m.Groups[1].Value), m.Groups[2].Value);
        else
            throw new HostError("unknown command: " + command);
    }

    Target Element(string number)
    {
        if (!int.TryParse(number, out int n) || n < 1 || n > targets.Count)
            throw new HostError("no element " + number);
        return targets[n - 1];
    }

    static void Tap(Target target)
    {
        switch (target.View)
        {
            case Button button:
                button.SendClicked();
                break;
            case ImageButton image:
                image.SendClicked();
                break;
            case CheckBox check:
                check.IsChecked = !check.IsChecked;
                break;
            default:
                if (!Screen.Tappable(target.View))
                    throw new HostError("cannot tap this " + target.Kind + ": use type");
                Screen.Tap(target.View);
                break;
        }
    }

    static void Type(Target target, string text)
    {
        switch (target.View)
        {
            case InputView input: // Entry, Editor: the keyboard stops at MaxLength
                input.Text = input.MaxLength >= 0 && text.Length > input.MaxLength ? text.Substring(0, input.MaxLength) : text;
                break;
            case DatePicker date:
                if (!DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime day))
                    throw new HostError("a date is yyyy-MM-dd");
                if (day < date.MinimumDate || day > date.MaximumDate)
                    throw new HostError("the date is out of the picker's range");
                date.Date = day;
                break;
            case TimePicker time:
                if (!DateTime.TryParseExact(text, "HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime clock))
                    throw new HostError("a time is HH:mm");
                time.Time = clock.TimeOfDay;
                break;
            case Picker picker:
                int index = picker.Items.IndexOf(text);
                if (index < 0)
                    throw new HostError("the picker has no item " + text);
                picker.SelectedIndex = index;
                break;
            default:
                throw new HostError("cannot type into this " + target.Kind + ": use tap");
        }
    }

    /// <summary>Once the app is idle, prints the screen and keeps its elements for the next command.</summary>
    void PrintScreen()
    {
        if (!main.WaitIdle(IdleTimeout))
            Print("host: the app is still busy after " + IdleTimeout.TotalSeconds + " s");
        Screen screen = null;
        main.Invoke(() => screen = Screen.Print(window));
        targets = screen.Targets;
        foreach (string line in screen.ToString().TrimEnd('\n').Split('\n'))
            Print(line);
    }

    /// <summary>An exception the app let through (a phone would close the app): a line here, the whole of it on standard error.</summary>
    void AppException(Exception e)
    {
        Print("host: app exception: " + e.GetBaseException().GetType().Name + ": " + e.GetBaseException().Message);
        Console.Error.WriteLine(e.GetBaseException());
    }

    void Print(string line)
    {
        lock (printGate)
        {
            output.WriteLine(line);
            output.Flush();
            printed.Append(line).Append('\n');
        }
    }

    string Printed(Action action)
    {
        lock (printGate)
            printed.Clear();
        action();
        lock (printGate)
            return printed.ToString();
    }

    /// <summary>
    /// A start is a new process start on a phone, so the app's process-wide state left by a host
    /// that ran before in this process is dropped: the AppInstance and PostRequestor singletons,
    /// the loading popup singleton (it holds a page) and the pages' shared pending counter.
    /// </summary>
    static void ResetProcessState()
    {
        const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(AppInstance).GetField("instance", Static).SetValue(null, null);
        typeof(PostRequestor).GetField("_instance", Static).SetValue(null, null);
        typeof(BasePage).GetField("exitFromPendingCounter", Static).SetValue(null, 0);
        MauiLoadingPopup.Instance = null;
    }

    /// <summary>Installs a platform implementation through MAUI's internal setter, as a platform does.</summary>
    static void SetPlatform(Type type, string setter, object implementation)
        => type.GetMethod(setter, BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new[] { implementation });

    sealed class HostError : Exception
    {
        public HostError(string message) : base(message) { }
    }

    /// <summary>A console writer that hands over whole lines.</summary>
    sealed class LineWriter : TextWriter
    {
        readonly Action<string> line;
        readonly StringBuilder pending = new();
        public LineWriter(Action<string> line) => this.line = line;
        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            if (value == '\n')
            {
                line(pending.ToString().TrimEnd('\r'));
                pending.Clear();
            }
            else
                pending.Append(value);
        }
    }
}
