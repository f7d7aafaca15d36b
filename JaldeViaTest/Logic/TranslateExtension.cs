using JaldeVia.Test.Resources;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Multilingual;
using System.Resources;
using System.Reflection;


namespace JaldeVia.Test.Logic
{
	/// <summary>
	/// Used to reference resources in appResources file
	/// </summary>
	[ContentProperty("Text")]
	public class TranslateExtension : IMarkupExtension
	{
		private const string ResourceId = "JaldeVia.Test.Resources.AppResources";

		private static readonly Lazy<ResourceManager> ResourceManager =
			new Lazy<ResourceManager>(() => new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly));
			
		/// <summary>
		/// Key to obtain text from resources appResources file
		/// </summary>
		public string Text { get; set; }

		/// <summary>
		/// Used to obtain text content from appReources file
		/// </summary>
		/// <param name="serviceProvider">IServiceProvider</param>
		/// <returns>This Text content located in appReources file</returns>
		public object ProvideValue(IServiceProvider serviceProvider)
		{
			
			// With no key set, an empty string is shown instead of a lookup on a null key.
			if (Text == null)
			{
				return "";
			}
			
			// Uses the culture chosen by the translation manager, so text follows the user's
			// language rather than the thread culture.
			var ci = CrossMultilingual.Current.CurrentCultureInfo;
			string translation = ResourceManager.Value.GetString(Text, ci);
			// A missing resource shows the key itself, so untranslated keys stay visible instead
			// of blank.
			if (translation == null)
			{
				translation = Text;
			}

			return translation;
		}
	}
}
