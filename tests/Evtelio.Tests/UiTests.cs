using Evtelio.UI;
using EvtelioHost;
using Xunit;

namespace Evtelio.Tests
{
    public class UiTests
    {
        [Fact]
        public void ImpressumIsShownFourWrappedLinesPerPage()
        {
            App.ToMainMenu();
            App.Do("tap Settings", "wait 1", "tap Impressum", "wait 1");
            TextWithPaginator paginator = Program.Find("ImpressumText").GetComponent<TextWithPaginator>();

            // 30 characters per line at font size 20 and width 300: nine lines, the last page partial.
            Assert.Equal(3, paginator.PageCount);
            Assert.Equal("Evtelio\nExample Street 1\n12345 Example City\nsupport@app.example", paginator.text);
            App.Do("tap NextPage", "tap NextPage", "tap NextPage");
            Assert.Equal("the parks.", paginator.text);
            App.Do("tap PrevPage", "tap PrevPage");
            Assert.Equal("Evtelio\nExample Street 1\n12345 Example City\nsupport@app.example", paginator.text);

            // Eight lines fill two pages exactly, and Next stays on the second; a short text then shows whole.
            paginator.OriginalText = "1\n2\n3\n4\n5\n6\n7\n8";
            App.Do("tap NextPage", "tap NextPage");
            Assert.Equal((2, "5\n6\n7\n8"), (paginator.PageCount, paginator.text));
            paginator.OriginalText = "A short line.";
            Assert.Equal("A short line.", paginator.text);
        }
    }
}
