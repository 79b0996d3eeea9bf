// Stand-in for the phone (Android and MAUI's platform layer), written for this project: the platform services the app uses.
using System.Diagnostics.Tracing;
using System.Reflection;
using System.Reflection.Emit;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

namespace MauiHost;

/// <summary>
/// Counts the HTTP requests in flight in the whole process (the app makes a new HttpClient per
/// post), from the "System.Net.Http" event source: RequestStart and RequestStop, which comes
/// after the response body has been read.
/// </summary>
sealed class HttpCounter : EventListener
{
    static int inFlight, version;
    public static int InFlight => Volatile.Read(ref inFlight);
    public static int Version => Volatile.Read(ref version);

    static HttpCounter listener;
    public static void Listen() => listener ??= new HttpCounter();

    protected override void OnEventSourceCreated(EventSource source)
    {
        if (source.Name == "System.Net.Http")
            EnableEvents(source, EventLevel.Informational);
    }

    protected override void OnEventWritten(EventWrittenEventArgs e)
    {
        if (e.EventName == "RequestStart")
            Interlocked.Increment(ref inFlight);
        else if (e.EventName == "RequestStop")
            Interlocked.Decrement(ref inFlight);
        else
            return;
        Interlocked.Increment(ref version);
    }
}

/// <summary>The app-data folder, with the cache as a subfolder. The app has no package files.</summary>
sealed class HostFileSystem : IFileSystem
{
    public HostFileSystem(string dataFolder)
    {
        AppDataDirectory = Path.GetFullPath(dataFolder);
        CacheDirectory = Path.Combine(AppDataDirectory, "cache");
        Directory.CreateDirectory(CacheDirectory);
    }

    public string AppDataDirectory { get; }
    public string CacheDirectory { get; }
    public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
    public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
}

/// <summary>The browser: prints the address it is asked to open.</summary>
sealed class HostBrowser : IBrowser
{
    readonly Action<string> print;
    public HostBrowser(Action<string> print) => this.print = print;

    public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
    {
        print("browser: " + uri.OriginalString);
        return Task.FromResult(true);
    }
}

/// <summary>The photo picker: returns the file named by the last `photo` command, or nothing (cancelled).</summary>
sealed class HostPhotoPicker : IMediaPicker
{
    public string Photo { get; set; }

    public bool IsCaptureSupported => true;

    public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        => Task.FromResult(Photo == null ? null : HostFile.Create(Photo));

    public Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null)
        => Task.FromResult(Photo == null ? new List<FileResult>() : new List<FileResult> { HostFile.Create(Photo) });

    public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
    public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
    public Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => Task.FromResult(new List<FileResult>());
    public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Task.FromResult<FileResult>(null);
}

/// <summary>
/// A FileResult that can be read. Without a platform, FileResult.OpenReadAsync throws: its
/// platform part (the internal virtual PlatformOpenReadAsync) is what each platform supplies.
/// The host supplies it in a subclass emitted at run time, in an assembly allowed to see
/// MAUI Essentials' internals (IgnoresAccessChecksTo), which opens the file.
/// </summary>
public static class HostFile
{
    static Type type;

    public static FileResult Create(string path)
    {
        type ??= Emit();
        return (FileResult)Activator.CreateInstance(type, path);
    }

    public static Task<Stream> Open(FileBase file) => Task.FromResult<Stream>(File.OpenRead(file.FullPath));

    static Type Emit()
    {
        var assembly = AssemblyBuilder.DefineDynamicAssembly(new AssemblyName("MauiHost.Files"), AssemblyBuilderAccess.Run);
        var module = assembly.DefineDynamicModule("MauiHost.Files");

        var attribute = module.DefineType("System.Runtime.CompilerServices.IgnoresAccessChecksToAttribute", TypeAttributes.Public, typeof(Attribute));
        var attributeCtor = attribute.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
        var il = attributeCtor.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, typeof(Attribute).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, Type.EmptyTypes));
        il.Emit(OpCodes.Ret);
        var attributeType = attribute.CreateType();
        assembly.SetCustomAttribute(new CustomAttributeBuilder(attributeType.GetConstructor(new[] { typeof(string) }), new object[] { typeof(FileBase).Assembly.GetName().Name }));

        var file = module.DefineType("HostFileResult", TypeAttributes.Public, typeof(FileResult));
        var ctor = file.DefineConstructor(MethodAttributes.Public, CallingConventions.Standard, new[] { typeof(string) });
        il = ctor.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Ldarg_1);
        il.Emit(OpCodes.Call, typeof(FileResult).GetConstructor(new[] { typeof(string) }));
        il.Emit(OpCodes.Ret);
        var open = file.DefineMethod("PlatformOpenReadAsync", MethodAttributes.Assembly | MethodAttributes.Virtual | MethodAttributes.HideBySig, typeof(Task<Stream>), Type.EmptyTypes);
        il = open.GetILGenerator();
        il.Emit(OpCodes.Ldarg_0);
        il.Emit(OpCodes.Call, typeof(HostFile).GetMethod(nameof(Open)));
        il.Emit(OpCodes.Ret);
        file.DefineMethodOverride(open, typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.NonPublic | BindingFlags.Instance));
        return file.CreateType();
    }
}

/// <summary>
/// The platform's handler of the Application: no platform view, only the MAUI context (services)
/// that elements without handlers of their own fall back to, e.g. for animations.
/// </summary>
sealed class HostAppHandler : IElementHandler
{
    public HostAppHandler(IMauiContext context) => MauiContext = context;

    public object PlatformView => null;
    public IElement VirtualView { get; private set; }
    public IMauiContext MauiContext { get; private set; }
    public void SetMauiContext(IMauiContext mauiContext) => MauiContext = mauiContext;
    public void SetVirtualView(IElement view) => VirtualView = view;
    public void UpdateValue(string property) { }
    public void Invoke(string command, object args = null) { }
    public void DisconnectHandler() => VirtualView = null;
}

/// <summary>The app's services, with the host's main-thread dispatcher and animation manager.</summary>
sealed class HostServices : IServiceProvider
{
    readonly IServiceProvider services;
    readonly IDispatcher dispatcher;
    readonly IAnimationManager animations = new AnimationManager(new NoAnimationTicker());

    public HostServices(IServiceProvider services, IDispatcher dispatcher)
    {
        this.services = services;
        this.dispatcher = dispatcher;
    }

    public object GetService(Type serviceType)
    {
        if (serviceType == typeof(IDispatcher))
            return dispatcher;
        if (serviceType == typeof(IAnimationManager))
            return animations;
        return services.GetService(serviceType);
    }
}

/// <summary>
/// A screen with animations turned off (as in a phone's accessibility settings): MAUI then
/// finishes every animation (TranslateTo, FadeTo...) at once, with its final values.
/// </summary>
sealed class NoAnimationTicker : ITicker
{
    public bool IsRunning => false;
    public bool SystemEnabled => false;
    public int MaxFps { get; set; } = 60;
    public Action Fire { get; set; }
    public void Start() { }
    public void Stop() { }
}
