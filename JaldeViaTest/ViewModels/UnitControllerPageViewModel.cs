/*
 * Drives the unit controller page for one vehicle. The constructor sets up eight input and eight
 * output ports, picks the enable and disable colors, and starts loading the vehicle and its output
 * styles. Between Start and Stop, a background loop reads the vehicle's last known detail about
 * once a second and updates every port's state from it. The command methods post poll, enable,
 * disable, recovery and output-control requests and show a toast when the post succeeds.
 */
using WelteRo.ApiAccess;
using WelteRo.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Common;
using Common.Customization;
using JaldeVia.Test.Models;
using JaldeVia.Test.Resources;
using JaldeVia.Test.Utils;
using Xamarin.Forms;

namespace JaldeVia.Test.ViewModels
{
    public class UnitControllerPageViewModel : ViewModelBase
    {
        private Guid vehicleId;
        private Vehicle vehicle;
        private LastKnownDetail lastKnownDetail;
        private ObservableCollection<InputOutputPortWithState> inputPorts;
        private ObservableCollection<InputOutputPortWithState> outputPorts;
        private InputOutputPortWithState selectedOutputPort;
        private List<OutputStyle> _outputStyles;
        private OutputStyle _selectedOutputStyle;
        private Color _enableColor;
        private Color _disableColor;

        /// <summary>
        /// Fixed sizes of the two port lists; ports are numbered from 1 up to these counts.
        /// </summary>
        private const int INPUT_PORT_COUNT = 8;
        private const int OUTPUT_PORT_COUNT = 8;
        private const int REFRESH_INTERVAL_SECONDS = 1;

        /// <summary>
        /// Starts true, meaning no loop is running, so the first Start call can begin one. It is
        /// volatile so the loop's reads see the writes made by Start and Stop.
        /// </summary>
        private volatile bool stop; //flag to stop thread
        private Task workerTask; //thread used to refresh data
        private int workerNumber; //only the loop with the latest number runs on

        public Vehicle Vehicle
        {
            get => vehicle;
            set => SetField(ref vehicle, value);
        }
        public LastKnownDetail LastKnownDetail
        {
            get => lastKnownDetail;
            set => SetField(ref lastKnownDetail, value);
        }

        public ObservableCollection<InputOutputPortWithState> InputPorts
        {
            get => inputPorts;
            private set => SetField(ref inputPorts, value);
        }

        public ObservableCollection<InputOutputPortWithState> OutputPorts
        {
            get => outputPorts;
            private set => SetField(ref outputPorts, value);
        }

        public InputOutputPortWithState SelectedOutputPort
        {
            get => selectedOutputPort;
            set => SetField(ref selectedOutputPort, value);
        }

        public List<OutputStyle> OutputStyles
        {
            get => _outputStyles;
            set => SetField(ref _outputStyles, value);
        }

        public OutputStyle SelectedOutputStyle
        {
            get => _selectedOutputStyle;
            set => SetField(ref _selectedOutputStyle, value);
        }

        public Color EnableColor
        {
            get => _enableColor;
            private set => SetField(ref _enableColor, value);
        }

        public Color DisableColor
        {
            get => _disableColor;
            private set => SetField(ref _disableColor, value);
        }

        public UnitControllerPageViewModel(Guid vehicleId)
        {
            this.vehicleId = vehicleId;
            stop = true;
            InitPorts();
            InitColors();
            // The load is started without being awaited, so the constructor returns before Vehicle
            // and OutputStyles are set. Its failures are reported through SetError.
            GetVehicleData();
        }

        private void InitColors()
        {
            // A customization color is used when set. Otherwise both colors fall back to the
            // default primary color, with its '#' removed before Color.FromHex.
            EnableColor = string.IsNullOrEmpty(CustomizationSettings.UnitControllerEnableColor) ? Color.FromHex(CustomizationSettings.DefaultPrimaryColor.Replace("#","")) : Color.FromHex(CustomizationSettings.UnitControllerEnableColor);

            DisableColor = string.IsNullOrEmpty(CustomizationSettings.UnitControllerDisableColor) ? Color.FromHex(CustomizationSettings.DefaultPrimaryColor.Replace("#", "")) : Color.FromHex(CustomizationSettings.UnitControllerDisableColor);
        }

        private void InitPorts()
        {
            InputPorts = new ObservableCollection<InputOutputPortWithState>();
            OutputPorts = new ObservableCollection<InputOutputPortWithState>();
            for (int i = 0; i < INPUT_PORT_COUNT; i++)
            {
                InputPorts.Add(new InputOutputPortWithState(i + 1));
            }
            for (int i = 0; i < OUTPUT_PORT_COUNT; i++)
            {
                OutputPorts.Add(new InputOutputPortWithState(i + 1));
            }
        }

        private async Task GetVehicleData()
        {
            try
            {
                IsLoading = true;
                // The vehicle is fetched with its output ports, sorted by port number, and its
                // usage statistics expanded.
                Vehicle = await WelteRoClient.Instance.GetSingle<Vehicle>($"Vehicles({vehicleId})?$expand=outputPorts($orderby=portNo),usageStatistics");

                var styles = await WelteRoClient.Instance.GetList<OutputStyle>($"OutputStyles?$orderby=order");
                // Only the off and normal signal styles are offered, kept in the server's order,
                // and the first of them becomes the default choice.
                OutputStyles = styles.Where(s => s.Signal == Constants.OUTPUT_SIGNAL_OFF || s.Signal == Constants.OUTPUT_SIGNAL_NORMAL).ToList();

                if (OutputStyles != null && OutputStyles.Any())
                {
                    SelectedOutputStyle = OutputStyles.First();
                }

            }
            catch (Exception ex)
            {
                SetError(AppResources.ErrorMessageErrorGettingVehicleData + ":", ex);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Does nothing while a loop is already running. Each start takes a new worker number, and
        /// its loop keeps going only while that number is still the latest.
        /// </summary>
        public void Start()
        {
            if (stop)
            {
                stop = false;
                //start the thread that refreshes data; a loop still ending after Stop then ends
                workerTask = RefreshInputOutputStatus(++workerNumber);
            }
        }

        /// <summary>
        /// Awaits the running loop, so once it returns that loop makes no further status request.
        /// Calling it while already stopped returns at once.
        /// </summary>
        public async Task Stop()
        {
            if (!stop && workerTask != null)
            {
                stop = true; //set the flag to stop thread
                await workerTask; //wait for the thread to finish
            }
        }

        /// <summary>
        /// Waits up to REFRESH_INTERVAL_SECONDS while checking the stop flag every 10 ms, so Stop
        /// ends the wait within about 10 ms instead of a full interval.
        /// </summary>
        private async Task WaitForInterval()
        {
            //sleep for REFRESH_INTERVAL_SECONDS seconds
            var stopwatch = Stopwatch.StartNew();
            while (!stop /*check if we should stop thread*/
                   && stopwatch.ElapsedMilliseconds < REFRESH_INTERVAL_SECONDS * 1000) //the actual interval wait
            {
                //sleep the thread to prevent excessive CPU usage
                await Task.Delay(10);
            }
        }

        private async Task RefreshInputOutputStatus(int number)
        {
            // Exits when stop is set or when a later Start has taken a newer number; for example,
            // worker 1 ends once Start has moved workerNumber to 2.
            while (!stop && number == workerNumber)
            {
                try
                {
                    //get the lastKnownStatus
                    var lastKnownStatus = await WelteRoClient.Instance.GetSingle<LastKnownDetail>($"Vehicles({vehicleId})/lastKnownDetail");
                    // Setting null first makes each poll a change of value for LastKnownDetail,
                    // even when the new detail matches the previous one.
                    LastKnownDetail = null;
                    LastKnownDetail = lastKnownStatus;

                    //if the status is valid
                    //get input and output statuses set states for input and output ports
                    if (lastKnownStatus != null)
                    {
                        // Every port reads its own state from the same status value: inputs from
                        // InputStatus and outputs from OutputStatus. A null detail leaves the port
                        // states as they were.
                        foreach (var input in InputPorts)
                            input.SetStatusFromValue(lastKnownStatus.InputStatus);
                        foreach (var output in OutputPorts)
                            output.SetStatusFromValue(lastKnownStatus.OutputStatus);
                    }
                }
                catch (Exception ex)
                {
                    // A failed request is reported, and the loop continues after the usual wait
                    // rather than ending.
                    SetError(AppResources.ErrorMessageErrorGettingLastKnownDetail + ":", ex);
                }

                //sleep the thread for a second
                await WaitForInterval();
            }
        }

        /// <summary>
        /// Failures are only written to the console and return null; being static, this method sets
        /// no error on a view model.
        /// </summary>
        public static async Task<Poll> PollVehicle(Guid vehicleId)
        {
            try
            {
                var result = await WelteRoClient.Instance.PostGetSingle<Poll>($"Vehicles({vehicleId})/_.poll");
                Toast.ShortAlert(AppResources.CommandSentToUnit);
                
                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error polling vehicle: {e}");
            }
            
            return null;
        }

        public async Task<Poll> PollVehicle()
        {
            // Needs Vehicle to be loaded, as do all the instance commands below, since they build
            // the URL from Vehicle.Id.
            return await PollVehicle(Vehicle.Id);
        }

        public async Task<OutputControl> EnableVehicle()
        {
            try
            {
                // Enable, disable and the two recovery commands follow one pattern: post the
                // action, toast on success, write failures to the console and return null.
                var result = await WelteRoClient.Instance.PostGetSingle<OutputControl>($"Vehicles({Vehicle.Id})/_.enable");
                Toast.ShortAlert(AppResources.CommandSentToUnit);
                
                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error enabling vehicle: {e}");
            }

            return null;
        }

        public async Task<OutputControl> DisableVehicle()
        {
            try
            {
                var result = await WelteRoClient.Instance.PostGetSingle<OutputControl>($"Vehicles({Vehicle.Id})/_.disable");
                Toast.ShortAlert(AppResources.CommandSentToUnit);

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error disabling vehicle: {e}");
            }

            return null;
        }

        public async Task<OutputControl> SetRecoveryOn()
        {
            try
            {
                var result = await WelteRoClient.Instance.PostGetSingle<OutputControl>($"Vehicles({Vehicle.Id})/_.setRecoveryOn");
                Toast.ShortAlert(AppResources.CommandSentToUnit);

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error setting vehicle recovery on: {e}");
            }

            return null;
        }

        public async Task<OutputControl> SetRecoveryOff()
        {
            try
            {
                var result = await WelteRoClient.Instance.PostGetSingle<OutputControl>($"Vehicles({Vehicle.Id})/_.setRecoveryOff");
                Toast.ShortAlert(AppResources.CommandSentToUnit);

                return result;
            }
            catch (Exception e)
            {
                Console.WriteLine($"Error setting vehicle recovery off: {e}");
            }

            return null;
        }

        public async Task<OutputControl> SetOutput()
        {
            // Returns null without posting unless both a port and a style are selected.
            if (SelectedOutputPort != null && SelectedOutputStyle != null)
            {
                try
                {
                    // The off signal is never sent as a style. Choosing the off style sends Style
                    // NORMAL with State false, while choosing normal sends Style NORMAL with State
                    // true.
                    var setOutput = new OutputControl()
                    {
                        Vehicle_Id = Vehicle.Id,
                        PortNo = (byte)SelectedOutputPort.PortNo,
                        Style = SelectedOutputStyle.Signal == Constants.OUTPUT_SIGNAL_OFF ? Constants.OUTPUT_SIGNAL_NORMAL : SelectedOutputStyle.Signal,
                        State = SelectedOutputStyle.Signal != Constants.OUTPUT_SIGNAL_OFF,
                    };
                    var result = await WelteRoClient.Instance.PostGetSingle<OutputControl, OutputControl>
                        ($"OutputControls", setOutput);
                    Toast.ShortAlert(AppResources.CommandSentToUnit);

                    return result;
                }
                catch (Exception e)
                {
                    // Unlike the other commands, a failure here is reported through SetError.
                    SetError("Failed to set output control:", e);
                }
            }

            return null;
        }
    }
}
