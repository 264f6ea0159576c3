/*
 * Holds the current input interface; assigning Current also passes the new value, null included,
 * to SimpleInputManager.Current.AttachInterfaceEvents.
 */
namespace SimpleFramework.Input
{
    public class InputInterface
    {
        static IInputInterface current;
        public static IInputInterface Current
        {
            get
            {
                return current;
            }
            set
            {
                current = value;
                SimpleInputManager.Current.AttachInterfaceEvents(value);
            }
        }
    }
}
