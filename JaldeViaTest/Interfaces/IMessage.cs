namespace JaldeVia.Test.Interfaces
{
    /// <summary>
    /// Platform notices (toasts), resolved through DependencyService.
    /// </summary>
    public interface IMessage
    {
        void LongAlert(string message);
        void ShortAlert(string message);
    }
}
