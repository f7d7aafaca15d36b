/*
 * A numbered text label, flagged when it is a system label.
 */
namespace WelteRo.Models
{
	public partial class Label
	{
		public int Id { get; set; }

		public string Description { get; set; }

		public bool IsSystemLabel { get; set; }
	}
}
