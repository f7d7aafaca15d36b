using System;

namespace JaldeVia.Test.Pages.TestStructure
{
    /// <summary>
    /// One entry of the main menu: the page type it opens, with an optional constructor argument.
    /// </summary>
    public class MainMenuMasterDetailMenuItem
    {
        public MainMenuMasterDetailMenuItem()
        {
            TargetType = typeof(MainMenuMasterDetailDetail);
        }

        public int Id { get; set; }
        public string Title { get; set; }
        public Type TargetType { get; set; }
        public object Parameter { get; set; }
        public int Order { get; set; }
    }
}
