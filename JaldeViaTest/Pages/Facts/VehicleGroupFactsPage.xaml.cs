/*
 * Shows a list of fact items in a flow list whose cell template is built in code, then opens a
 * fact page when the view model reports a selected item. The constructor hands the page's
 * Navigation to the properties object, builds the view model from it and binds it last. Each cell
 * overlays a vertical tile and a horizontal row, and only one is visible, chosen by the view
 * model's DesiredColumnCount. A loading overlay covers the cell while the item's IsLoading is
 * true. The selection handler is attached only between OnAppearing and OnDisappearing, and two tap
 * handlers push finder pages.
 */
using Common;
using JaldeVia.Test.Logic.Facts;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages.Finders;
using JaldeVia.Test.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using JaldeVia.Test.Views.Common;
using JaldeVia.Test.Logic;
using System.Collections.Generic;

namespace JaldeVia.Test.Pages.Facts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VehicleGroupFactsPage : ContentPage
    {
        /// <summary>
        /// Created once in the constructor and never replaced, so the handler added in OnAppearing
        /// and removed in OnDisappearing always refer to the same instance.
        /// </summary>
        readonly VehicleGroupFactsPageViewModel _viewModel;

        /// <summary>
        /// The caller's properties object is changed here, because its Navigation is overwritten
        /// before the view model is built from it.
        /// </summary>
        public VehicleGroupFactsPage(FactStatisticProperties properties)
        {
            InitializeComponent();

            // An empty title here sets the back button text shown on pages pushed from this one,
            // not on this page.
            NavigationPage.SetBackButtonTitle(this, "");
            // Set before the view model is constructed, so the view model and any later copy of
            // these properties can push pages onto this page's navigation stack.
            properties.Navigation = this.Navigation;
            this._viewModel = new VehicleGroupFactsPageViewModel(properties);
            // The tile and loading templates are built in code (the XAML ones are empty) and must be
            // in place before the BindingContext sets FlowItemsSource, which builds the rows.
            ListOfFacts.FlowColumnTemplate = LoadDataTemplate();
            ListOfFacts.FlowLoadingTemplate = CreateListLoadingTemplate();
            BindingContext = _viewModel;
        }

        /// <summary>
        /// Parameterless form for XAML use, which starts from a freshly constructed
        /// FactStatisticProperties.
        /// </summary>
        public VehicleGroupFactsPage() : this(new FactStatisticProperties()) { }

        /// <summary>
        /// Runs as async void, so an exception thrown during navigation is not returned to the view
        /// model that raised the event.
        /// </summary>
        private async void ViewModelOnOnItemSelected(object item)
        {
            VehicleFact fact = item as VehicleFact;

            // Refreshing the date range and setting CurrentFact happen on the object returned by
            // GetCopy, and that object, not _viewModel.Properties, is passed to FactManager.
            var properties = _viewModel.Properties.GetCopy();
            properties.DateTimeMode.RefreshRange();
            properties.CurrentFact = fact;

            await FactManager.NavigateToFactPage(properties, Navigation);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Pairing this with the removal in OnDisappearing keeps handlers from piling up across
            // visits. Without the removal, each return to the page would add another handler, and
            // a single selection would navigate once per handler.
            _viewModel.OnItemSelected += ViewModelOnOnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _viewModel.OnItemSelected -= ViewModelOnOnItemSelected;
        }

        private async void OnVehicleGroupTapped(object sender, System.EventArgs e)
        {
            // The finder is told its target through Constants.FINDER_TARGET_FACTS_PAGE. The place
            // group finder below takes no such argument.
            await Navigation.PushAsync(new VehicleGroupFinderPage(Constants.FINDER_TARGET_FACTS_PAGE));
        }

        private async void OnPlaceGroupTapped(object sender, System.EventArgs e)
        {
            await Navigation.PushAsync(new PlaceGroupFinderPage());
        }

        /// <summary>
        /// Page resources are searched first, then application resources. The application indexer
        /// throws if the key is in neither dictionary, and the cast throws if the value found is
        /// not an IValueConverter.
        /// </summary>
        IValueConverter FindConverter(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return (IValueConverter)value;
            return (IValueConverter)Application.Current.Resources[key];
        }

        /// <summary>
        /// The factory runs for every cell the list creates, so the converter lookups and both
        /// layouts are rebuilt per cell. Each cell carries both the tile and the row, and
        /// visibility bindings pick one of them.
        /// </summary>
        DataTemplate LoadDataTemplate()
        {
            return new DataTemplate(() =>
            {
                // Both converters read the item's Id. The color converter drives the icon
                // background, the description text color and the separator, which gives every cell
                // one accent color taken from its Id.
                var factToColorConverter = FindConverter("FactToColorConverter");
                var factToImageConverter = FindConverter("FactToImageConverter");

                var tileIcon = new Image();
                // Item bindings here use Id, Description, ItemCount and ValueDescription on the
                // cell's own BindingContext, which is the list item.
                tileIcon.SetBinding(Image.SourceProperty, new Binding("Id", converter: factToImageConverter));

                // A 28 by 28 request with 15 padding on every side, and the icon sits inside that
                // padding.
                var tileIconFrame = new Frame
                {
                    WidthRequest = 28,
                    HeightRequest = 28,
                    Padding = 15,
                    HorizontalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    Content = tileIcon
                };
                tileIconFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Id", converter: factToColorConverter));

                var tileDescription = new Label
                {
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                tileDescription.SetBinding(Label.TextColorProperty, new Binding("Id", converter: factToColorConverter));
                tileDescription.SetBinding(Label.TextProperty, new Binding("Description"));

                var tileCount = new Label
                {
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                // The tile shows ItemCount unconverted between the literal parentheses below,
                // while the row form formats it through EntityCountConverter.
                tileCount.SetBinding(Label.TextProperty, new Binding("ItemCount"));

                // A fixed size of 8 rather than a named size, so this text does not follow the
                // platform's Medium scaling used by the other labels.
                var tileValueDescription = new Label
                {
                    FontSize = 8,
                    HorizontalOptions = LayoutOptions.Center,
                    HorizontalTextAlignment = TextAlignment.Center
                };
                tileValueDescription.SetBinding(Label.TextProperty, new Binding("ValueDescription"));

                var tileSeparator = new BoxView
                {
                    HeightRequest = 3
                };
                tileSeparator.SetBinding(BoxView.ColorProperty, new Binding("Id", converter: factToColorConverter));

                // A fixed 170 height keeps tiles in a multi-column layout the same size. The style
                // class ties it to a stylesheet rule of that name.
                var tileView = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Spacing = 0,
                    HeightRequest = 170,
                    StyleClass = new List<string> { "flow-list-view-item" },
                    Children =
                    {
                        new Frame
                        {
                            HasShadow = false,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Content = new StackLayout
                            {
                                Orientation = StackOrientation.Vertical,
                                Spacing = 0,
                                Children =
                                {
                                    tileIconFrame,

                                    new StackLayout
                                    {
                                        Margin = new Thickness(10, 5, 10, 20),
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.Center,
                                        Children =
                                        {
                                            tileDescription,
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                Spacing = 0,
                                                HorizontalOptions = LayoutOptions.Center,
                                                FlowDirection = FlowDirection.LeftToRight,
                                                Children =
                                                {
                                                    new Label
                                                    {
                                                        // This row is forced LeftToRight so the parentheses
                                                        // stay around the count even when the page flows
                                                        // right to left.
                                                        Text = "(",
                                                        FontSize =
                                                            Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                                    },
                                                    tileCount,
                                                    new Label
                                                    {
                                                        Text = ")",
                                                        FontSize =
                                                            Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                                                    }
                                                }
                                            },
                                            tileValueDescription
                                        }
                                    }
                                }
                            }
                        },
                        tileSeparator
                    }
                };

                // Source is the element named ThePage, so the path reads DesiredColumnCount from
                // that element's BindingContext and not from the list item. For example, with a
                // count of 2 the tile shows and the row hides, and with a count of 1 the reverse
                // happens.
                tileView.SetBinding(StackLayout.IsVisibleProperty, new Binding("BindingContext.DesiredColumnCount", source: ThePage) { Converter = FindConverter("DoesNotEqualOneToBoolConverter") });

                var rowIcon = new Image();
                rowIcon.SetBinding(Image.SourceProperty, new Binding("Id", converter: factToImageConverter));

                var rowIconFrame = new Frame
                {
                    WidthRequest = 28,
                    HeightRequest = 28,
                    Padding = 15,
                    HorizontalOptions = LayoutOptions.Start,
                    HasShadow = false,
                    Content = rowIcon
                };
                rowIconFrame.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Id", converter: factToColorConverter));

                var rowDescription = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                rowDescription.SetBinding(Label.TextColorProperty, new Binding("Id", converter: factToColorConverter));
                rowDescription.SetBinding(Label.TextProperty, new Binding("Description"));

                var rowCount = new Label
                {
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start,
                    FontSize = Device.GetNamedSize(NamedSize.Medium, typeof(Label))
                };
                // Only the row form converts the count, using EntityCountConverter, and it is
                // placed beside the description rather than in parentheses.
                rowCount.SetBinding(Label.TextProperty, new Binding("ItemCount", converter: FindConverter("EntityCountConverter")));

                var rowValueDescription = new Label
                {
                    FontSize = 8,
                    HorizontalOptions = LayoutOptions.Start,
                    HorizontalTextAlignment = TextAlignment.Start
                };
                rowValueDescription.SetBinding(Label.TextProperty, new Binding("ValueDescription"));

                var rowSeparator = new BoxView
                {
                    HeightRequest = 3
                };
                rowSeparator.SetBinding(BoxView.ColorProperty, new Binding("Id", converter: factToColorConverter));

                // No HeightRequest here, unlike the tile, so a row's height follows its content.
                var rowView = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    Spacing = 0,
                    StyleClass = new List<string> { "flow-list-view-item" },
                    Children =
                    {
                        new Frame
                        {
                            HasShadow = false,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Content = new StackLayout
                            {
                                Orientation = StackOrientation.Horizontal,
                                Spacing = 0,
                                HorizontalOptions = LayoutOptions.Start,
                                Children =
                                {
                                    rowIconFrame,

                                    new StackLayout
                                    {
                                        Margin = new Thickness(20, 5, 20, 20),
                                        Orientation = StackOrientation.Vertical,
                                        HorizontalOptions = LayoutOptions.Start,
                                        Children =
                                        {
                                            new StackLayout
                                            {
                                                Orientation = StackOrientation.Horizontal,
                                                HorizontalOptions = LayoutOptions.Start,
                                                Children =
                                                {
                                                    rowDescription,
                                                    rowCount
                                                }
                                            },
                                            rowValueDescription
                                        }
                                    }
                                }
                            }
                        },
                        rowSeparator
                    }
                };

                // Visible only when the column count equals one, which makes this the
                // single-column row form of the tile above. Its converter key must stay paired
                // with DoesNotEqualOneToBoolConverter on tileView.
                rowView.SetBinding(StackLayout.IsVisibleProperty, new Binding("BindingContext.DesiredColumnCount", source: ThePage) { Converter = FindConverter("EqualsOneToBoolConverter") });

                // The "." path gives the loading view the list item itself as its BindingContext.
                var loadingView = new LoadingView();
                loadingView.SetBinding(BindableObject.BindingContextProperty, new Binding("."));

                var loadingGrid = new Grid
                {
                    StyleClass = new List<string> { "flow-list-view-loading-grid" },
                    Children = { loadingView }
                };
                // Shown while the item's IsLoading is true. Because this grid comes after the
                // content grid in the same cell of the outer Grid, it is drawn over both the tile
                // and the row.
                loadingGrid.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsLoading"));

                // The inner grid stacks the tile and row in one cell, where only one is visible at
                // a time. The outer grid then places the loading overlay above them.
                return new Grid
                {
                    Children =
                    {
                        new Grid
                        {
                            Children =
                            {
                                tileView,
                                rowView
                            }
                        },
                        loadingGrid
                    }
                };
            });
        }

        /// <summary>
        /// Used by the list for its loading row, wrapping ListLoadingView in a ViewCell. It is
        /// static because it reads no page state.
        /// </summary>
        private static DataTemplate CreateListLoadingTemplate() {
            return new DataTemplate(() => new ViewCell {
                View = new ListLoadingView()
            });
        }
    }
}
