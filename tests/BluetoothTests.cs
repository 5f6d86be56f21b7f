/*
 * Drives the Bluetooth screen of the Main scene against BleInstrument, whose Devices, Connected
 * and Sent fields show what the instrument side saw. Each test starts from a reset engine with the
 * server started and Main loaded. Link scans, taps a list cell and advances 0.1 s before the tests
 * check the connection. The tests cover scanning, linking to a device that is present and one that
 * is gone, commands sent in order, filtering of reports from the instrument, and disconnecting
 * both while the screen is shown and while it is hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The Bluetooth screen of "Main" with the instrument stand-in behind the plugin.</summary>
    [Collection("engine")]
    public class BluetoothTests
    {
        const string Screen = "MainCanvas/Bluetooth";

        public BluetoothTests()
        {
            TestHost.Reset();
            TestHost.Server();
            TestHost.Load("Main");
        }

        static void Link(int cell)
        {
            TestHost.Do("call " + Screen + " bleMgr.OnScan");
            TestHost.Do("call " + Screen + "/List/Content/Cell" + cell + " BleItemScrollIndexCallback.OnBtnDown");
            TestHost.Advance(0.1f);
        }

        [Fact]
        public void ScanListsEachDeviceOnceAndItsEndStopsTheSpinner()
        {
            // Scanning twice must not list a device twice, so the list stays at two cells and
            // getbledevname returns both names in order.
            TestHost.Do("call " + Screen + " bleMgr.OnScan");
            TestHost.Do("call " + Screen + " bleMgr.OnScan");
            TestHost.Advance(0.1f);

            string shown = TestHost.Show(Screen);
            Assert.Contains("List/Content/Cell0/Name \"BLE-Ukulele\"", shown);
            Assert.Contains("List/Content/Cell1/Name \"BLE-Drum\"", shown);
            Assert.DoesNotContain("Cell2", shown);
            Assert.Equal(new[] { "BLE-Ukulele", "BLE-Drum" }, BlueToothMgr.Instance.getbledevname());
            // The spinner stays up for the scan and goes once BleInstrument.ScanSeconds have
            // passed.
            Assert.Contains("MainCanvas/Loading/Spinner", TestHost.Show());

            TestHost.Advance(BleInstrument.ScanSeconds);
            Assert.DoesNotContain("Loading/Spinner", TestHost.Show());
        }

        [Fact]
        public void TappingADeviceLinksItAndShowsItsNameAndAGoneDeviceStaysUnlinked()
        {
            // Linking cell 1 hides the list and the scan button, shows the drum's name and sets
            // Connected to the second device key.
            Link(1);

            string shown = TestHost.Show(Screen);
            Assert.Contains("Connected/Name \"BLE-Drum\"", shown);
            Assert.DoesNotContain("List", shown);
            Assert.DoesNotContain("Scan", shown);
            Assert.True(BlueToothMgr.Instance.IsConnect);
            Assert.Equal(BleInstrument.Devices.Keys.ElementAt(1), BleInstrument.Connected);

            TestHost.Do("call " + Screen + " bleMgr.DisBleDiv");
            TestHost.Do("call " + Screen + " bleMgr.OnScan");
            // The device is taken out of the shared Devices after the scan listed it, so tapping
            // its stale cell must not link. finally puts it back under the value getbledevvalue
            // holds at index 1, so later tests still see both devices.
            BleInstrument.Devices.Remove(BleInstrument.Devices.Keys.ElementAt(1), out string name);
            try
            {
                TestHost.Do("call " + Screen + "/List/Content/Cell1 BleItemScrollIndexCallback.OnBtnDown");
                TestHost.Advance(0.1f);
            }
            finally
            {
                BleInstrument.Devices.Add(BlueToothMgr.Instance.getbledevvalue()[1], name);
            }
            Assert.False(BlueToothMgr.Instance.IsConnect);
            Assert.Null(BleInstrument.Connected);
            Assert.DoesNotContain("Connected", TestHost.Show(Screen));
        }

        [Fact]
        public void LightCommandsReachTheInstrumentInOrder()
        {
            Link(0);

            // OnSendMessage, Lighttype(5) and LightAlloff must reach Sent in that order; the first
            // is recorded with spaces and the other two without.
            TestHost.Do("call " + Screen + " bleMgr.OnSendMessage");
            BlueToothMgr.Instance.Lighttype(5);
            BlueToothMgr.Instance.LightAlloff();

            Assert.Equal(new[] { "63 73 04 03 01 00 00 00 02 00 00 00 00 00 00 00 00 00 00 00 e0 00", "63731505", "63731502" }, BleInstrument.Sent);
        }

        [Fact]
        public void OnlyKeyReportsFromTheInstrumentArePassedOn()
        {
            Link(0);
            // EventManager finds the handler by the name passed, so the probe's method must be
            // called BleBack.
            var probe = new GameObject("probe").AddComponent<BleBackProbe>();
            EventManager.instance.addEventListener(CustomEventObj.BleBack, probe.gameObject, "BleBack");

            // Of the two reports pressed on the instrument, only the first must reach BleBack
            // listeners.
            TestHost.Do("call BleInstrument BleInstrument.Press 637312AB", "call BleInstrument BleInstrument.Press 63731301");
            TestHost.Advance(0.1f);

            Assert.Equal(new[] { "637312AB" }, probe.got);
        }

        [Fact]
        public void DisconnectGoesBackToTheScanPanelAndReenablingResendsTheState()
        {
            Link(0);
            // Disconnecting returns to the scan panel with an empty list and clears the link on
            // both sides.
            TestHost.Do("call " + Screen + " bleMgr.DisBleDiv");
            TestHost.Advance(0.1f);

            string shown = TestHost.Show(Screen);
            Assert.Contains("Scan/Text", shown);
            Assert.DoesNotContain("Cell", shown);
            Assert.DoesNotContain("Connected", shown);
            Assert.False(BlueToothMgr.Instance.IsConnect);
            Assert.Null(BleInstrument.Connected);

            // Disconnecting while the screen is inactive must still leave it on the scan panel
            // when it is shown again.
            Link(0);
            TestHost.Do("call " + Screen + " GameObject.SetActive false");
            BlueToothMgr.Instance.DisBleDiv();
            TestHost.Advance(0.1f);
            GameObject.Find("MainCanvas").transform.Find("Bluetooth").gameObject.SetActive(true);

            Assert.DoesNotContain("Connected", TestHost.Show(Screen));
            Assert.Contains("Scan/Text", TestHost.Show(Screen));
        }

        /// <summary>
        /// Collects the msg argument of each BleBack event in arrival order.
        /// </summary>
        class BleBackProbe : MonoBehaviour
        {
            public readonly List<string> got = new List<string>();

            void BleBack(CustomEventObj evt)
            {
                got.Add((string)evt.arguments["msg"]);
            }
        }
    }
}
