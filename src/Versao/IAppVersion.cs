/*
 * Platform hook that returns the app's version and build as strings.
 */
namespace QuaneTo.Versao
{
    public interface IAppVersion
    {
        string GetAppVersion();
        string GetAppBuild();
    }
}
