/*
 * Builds the MAUI app with the community toolkit and five registered fonts. Before building, it
 * restores the saved app instance and, when a mail and password are stored, starts user, player
 * and team downloads and a cached post fetch. That work runs on a thread-pool task that the caller
 * blocks on with Wait, so Build only runs once it is done.
 */
using CommunityToolkit.Maui;

using BraceServerInterface;

using BraceUtils;

namespace BraceGUI;

public static class MauiProgram
{
	public static MauiApp CreateMauiApp()
	{
        var builder = MauiApp.CreateBuilder();
        builder
            .UseMauiApp<App>()
            .UseMauiCommunityToolkit()
            .ConfigureFonts(fonts =>
            {
                fonts.AddFont("OpenSans-Regular.ttf", "OpenSansRegular");
                fonts.AddFont("OpenSans-Semibold.ttf", "OpenSansSemibold");
                fonts.AddFont("fa-regular-400.ttf", "FA_Regular");
                fonts.AddFont("fa-brands-400.ttf", "FA_Brands");
                fonts.AddFont("fa-solid-900.ttf", "FA_Solid");
            });

        // Do this task in async
        Task.Run(async () =>
        {
            // The data directory is stored on AppInstance before any other AppInstance call in
            // this task.
            AppInstance.AppDataDirectory = FileSystem.Current.AppDataDirectory;

            AppInstance.Instance.RestoreInstance();
            // If either the mail or the password is null or empty, login is marked not OK and
            // every download is skipped.
            if (string.IsNullOrEmpty(AppInstance.Instance.UserMail)
                || string.IsNullOrEmpty(AppInstance.Instance.UserPassword))
                AppInstance.Instance.LoginOk = false;
            else
            {
                // These three download calls are not awaited here; only the post fetch below is
                // awaited.
                UserRequestor userRequestor = new UserRequestor();
                userRequestor.DownloadUserinfo();

                PlayersRequestor playersRequestor = new PlayersRequestor();
                playersRequestor.DownloadPlayers();

                TeamRequestor teamRequestor = new TeamRequestor();
                teamRequestor.DownloadTeams();

                // Force the app to start in cashed mode as it doesn't know if connection is avaliable
                await PostRequestor.Instance.FetchResponse(true);
                // When offline, keep the stored login valid
                if (!AppInstance.Instance.Online)
                    AppInstance.Instance.LoginOk = true;
            }
        }).Wait();

        return builder.Build();
    }
}
