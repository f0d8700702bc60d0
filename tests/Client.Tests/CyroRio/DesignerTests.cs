using System.IO;
using Client.Tests.Core;
using CyroRio.Common;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.CyroRio
{
    public interface IProbeCtrl
    {
    }

    /// <summary>
    /// Lives in this test library, which is named like none of the product's DLLs but is built on
    /// TELSAFEN, as the designer's parts (CyroRio, ElvaDor, PelvaTro) are.
    /// </summary>
    public class ProbeCtrl : IProbeCtrl
    {
    }

    /// <summary>
    /// The diagram designer (011). Its canvas, control templates (ICtrl/IUICtrl name WPF types),
    /// editor and windows cannot run under Mono: what runs is the scan its control library is
    /// listed through and the lookup of the pictures a diagram shows.
    /// </summary>
    public class DesignerTests : IClassFixture<StandIn>
    {
        public DesignerTests(StandIn standIn)
        {
        }

        [Fact]
        public void ControlLibraryIsGatheredFromEveryPartOfTheProgram()
        {
            // CtrlDrawManager.LoadAllControl lists the templates through this same call.
            object found = Assert.Single(ReflexHelper.GetObjectByInterface(typeof(IProbeCtrl)));
            Assert.Equal(typeof(ProbeCtrl).FullName, found.GetType().FullName);

            // A library of another maker beside the program is not scanned.
            Assert.Null(ReflexHelper.CreateInstance(typeof(FactAttribute).FullName));
        }

        [Fact]
        public void PictureIsShownFromThisMachineOrKeptAsNamedWhenTheServerHasNone()
        {
            string local = Path.GetTempFileName();
            try
            {
                Assert.Equal(local, ComFunction.GetRunImagePath(local));
            }
            finally
            {
                File.Delete(local);
            }
            Assert.Equal("no-such-picture.png", ComFunction.GetRunImagePath("no-such-picture.png"));
            Assert.Null(ComFunction.GetRunImagePath(null));
        }
    }
}
