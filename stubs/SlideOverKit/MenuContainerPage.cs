// Stand-in for the SlideOverKit package (not served): IMenuContainerPage and MenuContainerPage, a
// ContentPage that shows its SlideMenu over its content. A shown menu is one of the page's
// InternalChildren (after Content), placed from the top at LeftMargin, so it is in the page's
// LogicalChildren and laid out with the page; a hidden menu is not.
using System;
using Xamarin.Forms;

namespace SlideOverKit
{
    public interface IMenuContainerPage
    {
        SlideMenuView SlideMenu { get; set; }
        Action ShowMenuAction { get; set; }
        Action HideMenuAction { get; set; }
    }

    public class MenuContainerPage : ContentPage, IMenuContainerPage
    {
        SlideMenuView slideMenu;
        double allocatedWidth = -1, allocatedHeight = -1;

        public MenuContainerPage()
        {
            ShowMenuAction = ShowMenu;
            HideMenuAction = HideMenu;
        }

        public SlideMenuView SlideMenu
        {
            get => slideMenu;
            set
            {
                if (slideMenu == value)
                    return;
                HideMenu();
                if (slideMenu != null)
                    slideMenu.Parent = null;
                slideMenu = value;
                if (slideMenu != null)
                    slideMenu.Parent = this;
            }
        }

        public Action ShowMenuAction { get; set; }
        public Action HideMenuAction { get; set; }

        void ShowMenu()
        {
            if (slideMenu == null || slideMenu.IsShown)
                return;
            slideMenu.IsShown = true;
            InternalChildren.Add(slideMenu);
            ForceLayout();
        }

        void HideMenu()
        {
            if (slideMenu == null || !slideMenu.IsShown)
                return;
            slideMenu.IsShown = false;
            InternalChildren.Remove(slideMenu);
            slideMenu.Parent = this;
        }

        protected override void LayoutChildren(double x, double y, double width, double height)
        {
            base.LayoutChildren(x, y, width, height);
            if (slideMenu != null && slideMenu.IsShown)
            {
                var menuWidth = slideMenu.IsFullScreen || slideMenu.WidthRequest < 0 ? width : slideMenu.WidthRequest;
                var menuHeight = slideMenu.IsFullScreen || slideMenu.HeightRequest < 0 ? height : slideMenu.HeightRequest;
                slideMenu.Layout(new Rectangle(x + slideMenu.LeftMargin, y, menuWidth, menuHeight));
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (width == allocatedWidth && height == allocatedHeight)
                return;
            allocatedWidth = width;
            allocatedHeight = height;
            slideMenu?.RaiseSizeChanging(width, height);
        }
    }
}
