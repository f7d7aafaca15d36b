/*
 * A Xamarin.Forms page that shows one vehicle's input and output ports and sends vehicle commands
 * through its view model. The constructor builds the view model from the vehicle id, binds it, and
 * fills two flex layouts with one template view per port. Appearing and disappearing start and
 * stop the view model. Tapping an output port moves the selection to that port and copies in its
 * description.
 */
using System;
using System.Linq;
using WelteRo.Models;
using JaldeVia.Test.Models;
using JaldeVia.Test.Pages.UnitControl;
using JaldeVia.Test.Resources;
using JaldeVia.Test.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace JaldeVia.Test.Pages.UnitControl
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UnitControllerPage : ContentPage
    {
        private UnitControllerPageViewModel viewModel;

        public UnitControllerPage(Guid vehicleId)
        {
            InitializeComponent();
            // An empty title here sets the back button text shown on pages pushed on top of this
            // one.
            NavigationPage.SetBackButtonTitle(this, "");

            viewModel = new UnitControllerPageViewModel(vehicleId);
            BindingContext = viewModel;

            // Appearing and Disappearing can fire more than once, for example when returning from
            // a pushed page, so Start and Stop may be called repeatedly.
            Appearing += UnitControllerPage_Appearing;
            Disappearing += UnitControllerPage_Disappearing;

            // The layouts are filled once from the port lists as they are now; nothing here adds
            // views for ports added to those lists later.
            InitFlexLayouts();
        }

        private void UnitControllerPage_Disappearing(object sender, EventArgs e)
        {
            viewModel?.Stop();
        }

        private void UnitControllerPage_Appearing(object sender, EventArgs e)
        {
            viewModel?.Start();
        }

        private void InitFlexLayouts()
        {
            InitFlexLayout(viewModel.InputPorts, InputsFlexLayout);
            InitFlexLayout(viewModel.OutputPorts, OutputsFlexLayout, true);
        }

        private void InitFlexLayout(
            System.Collections.Generic.IList<InputOutputPortWithState> ports, 
            FlexLayout layout, bool isOutput = false)
        {
            foreach (var port in ports)
            {
                InputOutputPortTemplateView templateView = new InputOutputPortTemplateView();
                templateView.BindingContext = port;

                // Only output ports get a tap handler, so input ports are display-only.
                if (isOutput)
                {
                    templateView.GestureRecognizers.Add(new TapGestureRecognizer
                    {
                        Command = new Command(() =>
                        {
                            // On the first tap nothing is selected yet; afterwards this clears the
                            // previous port so at most one is marked selected.
                            if (viewModel.SelectedOutputPort != null)
                            {
                                viewModel.SelectedOutputPort.IsSelected = false;
                            }

                            UnitControllerSetOutputPage page = new UnitControllerSetOutputPage();

                            viewModel.SelectedOutputPort = port;
                            viewModel.SelectedOutputPort.IsSelected = true;
                            // The description is matched by PortNo against the vehicle's output
                            // ports; with no match it becomes null.
                            viewModel.SelectedOutputPort.Description =
                                viewModel.Vehicle.OutputPorts.FirstOrDefault(op => op.PortNo == port.PortNo)?.Description;

                            page.BindingContext = viewModel;
                        })
                    });
                }

                layout.Children.Add(templateView);
            }
        }

        private async void OnEnableVehicleClicked(object sender, EventArgs e)
        {
            // DisplayAlert returns true only when the Yes button is pressed, so No or dismissing
            // the alert skips the call.
            if (await DisplayAlert("", AppResources.AreYouSureYouWantToEnableVehicle, 
                AppResources.Yes, AppResources.No))
            {
                await viewModel.EnableVehicle();
            }
        }

        private async void OnDisableVehicleClicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("", AppResources.AreYouSureYouWantToDisableVehicle, 
                AppResources.Yes, AppResources.No))
            {
                await viewModel.DisableVehicle();
            }
        }

        /// <summary>
        /// Unlike enable and disable, recovery and polling run without a confirmation prompt.
        /// </summary>
        private async void OnStartVehicleRecoveryClicked(object sender, EventArgs e)
        {
            await viewModel.SetRecoveryOn();
        }

        private async void OnStopVehicleRecoveryClicked(object sender, EventArgs e)
        {
            await viewModel.SetRecoveryOff();
        }

        private async void OnPollClicked(object sender, EventArgs e)
        {
            await viewModel.PollVehicle();
        }
    }
}
