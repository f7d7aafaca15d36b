/*
 * A menu entry with a string Id, text, link, icon and an untyped Details object.
 */
namespace WelteRo.Models
{
	public partial class UserMenuItem
	{
		public string Id { get; set; }

		public string Text { get; set; }

		public string Link { get; set; }

		public string Icon { get; set; }

		public object Details { get; set; }
	}
}
