// Stand-in for CommunityToolkit.Maui (not served by NuGet here), written for this project: only the members the app uses.
namespace CommunityToolkit.Maui.Core
{
    public enum ToastDuration
    {
        Short
    }

    public interface IToast
    {
        Task Show(CancellationToken token = default);
    }
}

namespace CommunityToolkit.Maui.Alerts
{
    using CommunityToolkit.Maui.Core;

    public class Toast : IToast
    {
        private string text = string.Empty;

        public static IToast Make(string message, ToastDuration duration = ToastDuration.Short, double textSize = 14)
            => new Toast { text = message };

        /// <summary>The host's way of showing a toast: a line on standard output.</summary>
        public Task Show(CancellationToken token = default)
        {
            Console.WriteLine($"toast: {text}");
            return Task.CompletedTask;
        }
    }
}
