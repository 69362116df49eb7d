/*
 * Checks UnitDetector against a StandInUnit in three steps. A detector made before plugging raises
 * DeviceAttached with the unit's port. A second detector made afterwards reports the unit already
 * present through UpdateStatus. Unplugging raises DeviceRemoved and clears Comport.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Zennotia.Tests.Helpers;
using Zennotia.UnitMonitor;

namespace Zennotia.Tests.Devices
{
    [Collection("units")]
    public class UnitDetectorTests
    {
        [Fact]
        public void ReportsAUnitPluggedInAndUnpluggedAndOneAlreadyThere()
        {
            using (Form form = new Form())
            {
                // 0x1E84 is the same number as the Vid_1e84 in the registry keys StandInUnit
                // writes.
                UnitDetector detector = new UnitDetector(form, 0x1E84, 0x0115);
                string attached = null;
                bool removed = false;
                detector.DeviceAttached += (s, e) => attached = e.Com;
                detector.DeviceRemoved += (s, e) => removed = true;

                StandInUnit unit = new StandInUnit("VM585");
                Ui.WaitFor(() => attached != null);
                Assert.Equal(unit.Port, attached);
                Assert.Equal(unit.Port, detector.Comport);

                UnitDetector later = new UnitDetector(form, 0x1E84, 0x0115);
                string found = null;
                later.DeviceAttached += (s, e) => found = e.Com;
                // The assertion follows with no wait, so UpdateStatus must raise DeviceAttached
                // before it returns.
                later.UpdateStatus();
                Assert.Equal(unit.Port, found);

                // Disposed here rather than by a using, because unplugging is the step under test.
                unit.Dispose();
                Ui.WaitFor(() => removed);
                Assert.Equal("", detector.Comport);
            }
        }
    }
}
