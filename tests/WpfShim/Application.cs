// Test helper, not part of the program: Mono has no WPF, so the test run puts this small
// assembly in place of PresentationFramework. It holds only what the logic under test touches:
// the current Application and its Dispatcher (Mono's WindowsBase has the Dispatcher).
namespace System.Windows
{
    public class Application : System.Windows.Threading.DispatcherObject
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }
    }
}
