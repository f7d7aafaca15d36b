using Xamarin.Forms;

namespace JaldeVia.Test.Interfaces
{
    /// <summary>
    /// The screen area the system keeps for itself (notch, status and navigation bars), given by
    /// the platform through DependencyService.
    /// </summary>
    public interface ISafeAreaInsets
    {
        Thickness GetSafeAreaInsets();
    }
}
