// Stand-in for the platform back end: the mouse and keyboard. A caller moves the mouse, presses keys and drops files through it.
using System;
using System.Linq;
using SimpleFramework;
using SimpleFramework.Input;

namespace PlatformStub
{
    /// <summary>
    /// Raises the framework's input events from calls, with the current mouse position and
    /// button states.
    /// </summary>
    public class StubInputInterface : IInputInterface
    {
        private SPoint mousePosition;
        private SimpleMouseButtonState left;
        private SimpleMouseButtonState right;

        public event EventHandler<SimpleKeyEventArgs> KeyDown;
        public event EventHandler<SimpleKeyEventArgs> KeyUp;
        public event EventHandler<SimpleTextCompositionEventArgs> TextInput;
        public event EventHandler<SimpleMouseEventArgs> MouseLeave;
        public event EventHandler<SimpleMouseWheelEventArgs> MouseWheel;
        public event EventHandler<SimpleMouseEventArgs> MouseMove;
        public event EventHandler<SimpleMouseButtonEventArgs> MouseUp;
        public event EventHandler<SimpleMouseButtonEventArgs> MouseDown;
        public event EventHandler<SimpleDragEventArgs> Drop;

        public SPoint GetMousePosition()
        {
            return mousePosition;
        }

        public SimpleMouseButtonState MouseLeftButtonState => left;

        public void Move(double x, double y)
        {
            mousePosition = new SPoint(x, y);
            StubPlatform.Invoke(() => MouseMove?.Invoke(this, Fill(new SimpleMouseEventArgs())));
        }

        public void Leave()
        {
            StubPlatform.Invoke(() => MouseLeave?.Invoke(this, Fill(new SimpleMouseEventArgs())));
        }

        public void Press(SMouseButton button = SMouseButton.Left)
        {
            SetButton(button, SimpleMouseButtonState.Pressed);
            StubPlatform.Invoke(() => MouseDown?.Invoke(this, Fill(new SimpleMouseButtonEventArgs { ChangedButton = button })));
        }

        public void Release(SMouseButton button = SMouseButton.Left)
        {
            SetButton(button, SimpleMouseButtonState.Released);
            StubPlatform.Invoke(() => MouseUp?.Invoke(this, Fill(new SimpleMouseButtonEventArgs { ChangedButton = button })));
        }

        /// <summary>
        /// Moves to the point, then presses and releases the button there.
        /// </summary>
        public void Click(double x, double y, SMouseButton button = SMouseButton.Left)
        {
            Move(x, y);
            Press(button);
            Release(button);
        }

        public void Wheel(int delta)
        {
            StubPlatform.Invoke(() => MouseWheel?.Invoke(this, Fill(new SimpleMouseWheelEventArgs { Delta = delta })));
        }

        public void PressKey(SKey key)
        {
            StubPlatform.Invoke(() => KeyDown?.Invoke(this, new SimpleKeyEventArgs { Key = key, IsDown = true }));
        }

        public void ReleaseKey(SKey key)
        {
            StubPlatform.Invoke(() => KeyUp?.Invoke(this, new SimpleKeyEventArgs { Key = key, IsUp = true }));
        }

        /// <summary>
        /// Presses and releases the key, with the modifiers held down around it.
        /// </summary>
        public void Key(SKey key, params SKey[] modifiers)
        {
            foreach (var modifier in modifiers)
                PressKey(modifier);
            PressKey(key);
            ReleaseKey(key);
            foreach (var modifier in modifiers.Reverse())
                ReleaseKey(modifier);
        }

        /// <summary>
        /// Only TextInput is raised, with no KeyDown or KeyUp around it, unlike typing on a
        /// keyboard, which also raises key events.
        /// </summary>
        public void Type(string text)
        {
            StubPlatform.Invoke(() => TextInput?.Invoke(this, new SimpleTextCompositionEventArgs { Text = text }));
        }

        public void DropFiles(double x, double y, params IFile[] files)
        {
            StubPlatform.Invoke(() => Drop?.Invoke(this, new StubDragEventArgs(new SPoint(x, y), files)));
        }

        private void SetButton(SMouseButton button, SimpleMouseButtonState state)
        {
            if (button == SMouseButton.Left)
                left = state;
            else if (button == SMouseButton.Right)
                right = state;
        }

        private T Fill<T>(T args) where T : SimpleMouseEventArgs
        {
            args.LeftButton = left;
            args.RightButton = right;
            return args;
        }
    }

    /// <summary>
    /// Files dropped at a point of the window.
    /// </summary>
    public class StubDragEventArgs : SimpleDragEventArgs
    {
        private readonly SPoint position;
        private readonly IFile[] files;

        public StubDragEventArgs(SPoint position, IFile[] files)
        {
            this.position = position;
            this.files = files;
        }

        public override bool GetFileDataPresent()
        {
            return files.Length > 0;
        }

        public override IFile[] GetFiles()
        {
            return files;
        }

        public override SPoint GetMousePosition()
        {
            return position;
        }
    }
}
