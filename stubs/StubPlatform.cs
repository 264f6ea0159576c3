// Stand-in for the platform back end: the start call that sets the framework's platform slots, one UI thread
// for the framework's awaits to continue on, and a paint that writes the visual tree's drawing calls as text.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using SimpleFramework;
using SimpleFramework.Controls;
using SimpleFramework.Input;
using SimpleFramework.Media;

namespace PlatformStub
{
    /// <summary>
    /// Starts the framework on the stand-in back end and paints it as text.
    /// </summary>
    public static class StubPlatform
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static Thread uiThread;

        public static StubGraphicsInterface Graphics { get; private set; }

        public static StubWindowInterface Window { get; private set; }

        public static StubInputInterface Input { get; private set; }

        /// <summary>
        /// Sets the DPI and the three platform slots in the order the framework needs, creates the
        /// main window and lays it out at the given size. A later call starts a new main window on
        /// a fresh surface; the input interface is attached once.
        /// </summary>
        public static MainSimpleWindow Start(double width, double height, string title, double dpiScale = 1.0)
        {
            return Invoke(() =>
            {
                Graphics = new StubGraphicsInterface { DpiScaleX = dpiScale, DpiScaleY = dpiScale };
                GraphicsInterface.Current = Graphics;
                if (Window == null)
                    Window = new StubWindowInterface();
                WindowInterface.Current = Window;
                SimpleContextMenu.Close();
                SimpleInputManager.Current.ReleaseMouseCapture();
                SimpleInputManager.Current.KeyboardFocusElement = null;
                SelectionBoxManager.Current.Clear();
                var mainWindow = new MainSimpleWindow();
                mainWindow.Title = title;
                if (Input == null)
                {
                    Input = new StubInputInterface();
                    InputInterface.Current = Input;
                }
                Graphics.SetSize(width, height);
                return mainWindow;
            });
        }

        /// <summary>
        /// Runs the action on the UI thread and waits for it; an exception it throws is thrown here.
        /// </summary>
        public static void Invoke(Action action)
        {
            Invoke<object>(() => { action(); return null; });
        }

        public static T Invoke<T>(Func<T> function)
        {
            if (Thread.CurrentThread == uiThread)
                return function();
            EnsureUiThread();
            T result = default;
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                queue.Add(() =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
            return result;
        }

        private static void EnsureUiThread()
        {
            lock (queue)
            {
                if (uiThread != null)
                    return;
                uiThread = new Thread(() =>
                {
                    SynchronizationContext.SetSynchronizationContext(new UiContext());
                    foreach (var work in queue.GetConsumingEnumerable())
                    {
                        try { work(); }
                        catch (Exception e) { Console.Error.WriteLine("Unhandled on the UI thread: " + e); }
                    }
                }) { IsBackground = true, Name = "UI" };
                uiThread.Start();
            }
        }

        /// <summary>
        /// Continuations posted to the UI thread's queue, as a desktop dispatcher does.
        /// </summary>
        private class UiContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state)
            {
                queue.Add(() => d(state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                Invoke(() => d(state));
            }

            public override SynchronizationContext CreateCopy()
            {
                return this;
            }
        }

        /// <summary>
        /// Walks the main window's visual tree, applying offsets, transforms and rectangle clips,
        /// and writes each drawing call with its absolute bounds, one per line; text calls end with
        /// their string. Drawing visuals with opacity 0 are skipped.
        /// </summary>
        public static string Paint()
        {
            return Invoke(() =>
            {
                var lines = new StringBuilder();
                PaintVisual(MainSimpleWindow.Current.ContainerVisual, Matrix.Identity, null, lines);
                return lines.ToString();
            });
        }

        private static void PaintVisual(SVisual visual, Matrix parent, SRect? clip, StringBuilder lines)
        {
            Matrix local = visual.VisualTransform != null ? visual.VisualTransform.Value : Matrix.Identity;
            Matrix absolute = local * new Matrix(1, 0, 0, 1, visual.VisualOffset.X, visual.VisualOffset.Y) * parent;
            if (visual.VisualClip is StubGeometry clipGeometry)
                clip = Intersect(clip, Transform(absolute, clipGeometry.Bounds));
            if (visual is StubContainerVisual container)
            {
                foreach (var layer in container.Layers)
                    foreach (var child in layer.ToArray())
                        PaintVisual(child, absolute, clip, lines);
                return;
            }
            var drawing = (StubDrawingVisual)visual;
            if (drawing.Opacity == 0)
                return;
            if (drawing.Transform != null)
                absolute = drawing.Transform.Value * absolute;
            foreach (var call in drawing.Calls)
            {
                SRect bounds = Transform(absolute, call.Bounds);
                if (clip.HasValue && !clip.Value.IntersectsWith(bounds))
                    continue;
                lines.Append(call.Kind).Append(' ').Append(Format(bounds));
                if (call.Text != null)
                    lines.Append(" \"").Append(call.Text).Append('"');
                lines.Append('\n');
            }
        }

        private static SRect Transform(Matrix matrix, SRect rect)
        {
            return new SRect(matrix.Transform(rect.TopLeft), matrix.Transform(rect.BottomRight));
        }

        private static SRect? Intersect(SRect? a, SRect b)
        {
            if (!a.HasValue)
                return b;
            double left = Math.Max(a.Value.Left, b.Left), top = Math.Max(a.Value.Top, b.Top);
            double right = Math.Min(a.Value.Right, b.Right), bottom = Math.Min(a.Value.Bottom, b.Bottom);
            return new SRect(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }

        private static string Format(SRect rect)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0:0.##},{1:0.##} {2:0.##}x{3:0.##}", rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
}
