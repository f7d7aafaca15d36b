namespace JaldeVia.Test.Interfaces
{
    /// <summary>
    /// The installed app's version and build, given by the platform through DependencyService.
    /// </summary>
    public interface IAppVersionAndBuild
    {
        string GetVersionNumber();
        string GetBuildNumber();
    }
}
