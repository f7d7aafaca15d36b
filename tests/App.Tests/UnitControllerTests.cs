using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using FleetApi;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// The unit controller of a vehicle (Truck 01, output 1 its immobiliser) for the manager, whose
    /// group has the unit-control features: its ports as the unit reports them, and commands.
    /// </summary>
    public class UnitControllerTests
    {
        const string Truck = "0c000000-0000-4000-8000-000000000001";

        /// <summary>Fleet data with Truck 01 reporting these input and output bits.</summary>
        static JsonObject Reporting(int inputs, int outputs)
        {
            var data = TestData.Fleet();
            var detail = data["vehicles"].AsArray().First(v => (string)v["id"] == Truck)["lastKnownDetail"];
            detail["inputStatus"] = inputs;
            detail["outputStatus"] = outputs;
            return data;
        }

        /// <summary>Signs in and opens the unit controller from Truck 01's facts tile, once its ports show.</summary>
        static AppHarness OpenUnitController(JsonObject data)
        {
            var app = TestData.SignedIn(data);
            app.Do("tap Tap to change");
            app.Do("tap Delivery trucks");
            app.Do("tap Truck 01");
            app.WaitFor("Unit controller");
            app.Do("tap Unit controller");
            app.WaitFor("[UnitControllerPage]");
            app.WaitFor("{#FF0000}");
            return app;
        }

        /// <summary>The numbers of the ports shown green (on) in a panel, e.g. "1 3", and how many ports it shows on or off.</summary>
        static (string on, int shown) Ports(string screen, string panel)
        {
            var part = screen.Substring(screen.IndexOf("Label: " + panel));
            part = part.Substring(0, part.IndexOf(panel == "Inputs" ? "Label: Outputs" : "Label: Vehicle disablement"));
            var ports = Regex.Matches(part, @"Label: (\d) \{#(008000|FF0000)\}");
            return (string.Join(" ", ports.Where(m => m.Groups[2].Value == "008000").Select(m => m.Groups[1].Value)), ports.Count);
        }

        [Fact]
        public void ThePageShowsThePortsTheServerReports()
        {
            // Inputs 1 and 3; outputs 3 and 8 (the unit reports output 7 on bit 8, output 8 on bit 9).
            var data = Reporting(0x05, 0x204);
            using (var app = OpenUnitController(data))
            {
                var screen = app.Screen;
                Assert.Contains("Label: Truck 01", screen);
                Assert.Contains("Label: 120000", screen);
                Assert.Matches(@"Last reported\nLabel: :\nLabel: \d{4}-\d\d-\d\d \d\d:\d\d:\d\d", screen);
                Assert.Equal(("1 3", 8), Ports(screen, "Inputs"));
                Assert.Equal(("3 8", 8), Ports(screen, "Outputs"));

                // The unit reports new states: the shown page follows them.
                app.SetData(Reporting(0x10, 0x102).ToJsonString());
                screen = app.WaitFor("5 {#008000}");
                Assert.Equal(("5", 8), Ports(screen, "Inputs"));
                Assert.Equal(("2 7", 8), Ports(screen, "Outputs"));
            }
        }

        [Fact]
        public void DisableAfterConfirmationReachesTheServerAndTheStateFollows()
        {
            using (var app = OpenUnitController(Reporting(0, 0)))
            {
                Assert.Contains("alert: Are you sure you want to disable the vehicle?", app.Do("tap Disable vehicle"));
                var screen = app.Do("answer No");
                Assert.DoesNotContain("Command sent to unit", screen);
                Assert.DoesNotContain(Store.Data.OutputControls, c => c.Style == "Disable");

                app.Do("tap Disable vehicle");
                Assert.Contains("toast: Command sent to unit.", app.Do("answer Yes"));
                Assert.Contains(Store.Data.OutputControls, c => c.Style == "Disable" && c.Vehicle_Id.ToString() == Truck);
                // The unit reports its immobiliser output on.
                screen = app.WaitFor("1 {#008000}");
                Assert.Equal(("1", 8), Ports(screen, "Outputs"));
            }
        }

        [Fact]
        public void SettingAnOutputReachesTheServer()
        {
            using (var app = OpenUnitController(Reporting(0, 0)))
            {
                var screen = app.Do("tap 2");
                Assert.Contains("Label: Set\nLabel: Siren\nPicker: Off  {Off | On}", screen);

                app.Do("pick Siren = On");
                Assert.Contains("toast: Command sent to unit.", app.Do("tap Set"));
                var sent = Store.Data.OutputControls.Last();
                Assert.Equal((Truck, (byte)2, true, "Normal"), (sent.Vehicle_Id.ToString(), sent.PortNo.Value, sent.State, sent.Style));
                screen = app.WaitFor("2 {#008000}");
                Assert.Equal(("2", 8), Ports(screen, "Outputs"));
            }
        }
    }
}
