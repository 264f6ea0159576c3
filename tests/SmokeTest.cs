using PlatformStub;
using SimpleFramework;
using SimpleFramework.Controls;
using Xunit;

namespace Tests
{
    [Collection("UI")]
    public class SmokeTest
    {
        [Fact]
        public void ButtonClick()
        {
            var main = StubPlatform.Start(400, 300, "Smoke");
            int clicks = 0;
            var button = StubPlatform.Invoke(() =>
            {
                var b = new SimpleButton { Label = "OK", Width = 60, Height = 22, HorizontalAlignment = SimpleHorizontalAlignment.Left };
                b.Click += (s, e) => clicks++;
                main.AddChild(b);
                StubPlatform.Graphics.SetSize(400, 300);
                return b;
            });
            System.Console.WriteLine(StubPlatform.Paint());
            StubPlatform.Input.Click(10, 10);
            Assert.Equal(1, clicks);
        }
    }
}
