/*
 * Models one numbered input/output port and derives its display state from a packed integer value.
 * SetStatusFromValue picks the port's bit from the Masks table, then sets State, availability,
 * text and color. A missing value or an out-of-range port gives a grey N/A state. The on and off
 * colors come from CustomizationSettings when a hex string is set there, with green and red as
 * fallbacks.
 */
using Common.Customization;
using JaldeVia.Test.Resources;
using System.Collections.Generic;
using Xamarin.Forms;

namespace JaldeVia.Test.Models
{
    public class InputOutputPortWithState : ModelBase
    {
        private int portNo;
        public int PortNo { get => portNo; private set => SetField(ref portNo, value); }

        private bool isStateAvailable;
        public bool IsStateAvailable { get => isStateAvailable; private set => SetField(ref isStateAvailable, value); }

        private bool state;
        public bool State { get => state; private set => SetField(ref state, value); }

        private string statusText;
        public string StatusText { get => statusText; private set => SetField(ref statusText, value); }

        private string _description;
        public string Description { get => _description; set => SetField(ref _description, value); }

        private Color statusColor;
        public Color StatusColor { get => statusColor; private set => SetField(ref statusColor, value); }

        private bool isSelected;
        public bool IsSelected { get => isSelected; set => SetField(ref isSelected, value); }

        public InputOutputPortWithState(int portNo)
        {
            PortNo = portNo;
            // Every port starts as N/A until a value is supplied.
            SetStatusFromValue(null);
        }

        public void SetStatusFromValue(int? value)
        {
            bool? calculatedState = GetStatusFromValue(value);

            if (calculatedState != null)
            {
                State = calculatedState.Value;
                IsStateAvailable = true;
                if (State == true)
                {
                    StatusText = AppResources.On;
                    // A null or empty setting falls back to Color.Green; otherwise the string is
                    // parsed with Color.FromHex.
                    StatusColor = string.IsNullOrEmpty(CustomizationSettings.UnitControllerOnStateColor) ? Color.Green : Color.FromHex(CustomizationSettings.UnitControllerOnStateColor);
                }
                else
                {
                    StatusText = AppResources.Off;
                    StatusColor = string.IsNullOrEmpty(CustomizationSettings.UnitControllerOffStateColor) ? Color.Red : Color.FromHex(CustomizationSettings.UnitControllerOffStateColor);
                }

            }
            else
            {
                State = false;
                IsStateAvailable = false;
                StatusText = "N/A";
                StatusColor = Color.Gray;
            }
        }


        /// <summary>
        /// Bit masks indexed by port number minus one, sixteen in all. Port 6 uses 0x20 and port 7
        /// uses 0x100.
        /// </summary>
        private static List<int> Masks = new List<int>()
        {
            0x00000001,
            0x00000002,
            0x00000004,
            0x00000008,
            0x00000010,
            0x00000020,
            0x00000100,
            0x00000200,
            0x00000400,
            0x00000800,
            0x00001000,
            0x00002000,
            0x00004000,
            0x00008000,
            0x00010000,
            0x00020000
        };

        private bool? GetStatusFromValue(int? value)
        {
            int maskIndex = PortNo - 1;

            // A port number above 16 gives an index past the table, so the method returns null and
            // the caller shows N/A.
            if (maskIndex > Masks.Count - 1)
            { // out of range
                return null;

            }
            else if (value == null)
                return null;

            // For example, port 3 with value 0x05 tests 0x04 & 0x05 = 4, so the state is on; value
            // 0x02 gives 0, so the state is off.
            return (Masks[maskIndex] & value.Value) > 0;

        }
    }
}
