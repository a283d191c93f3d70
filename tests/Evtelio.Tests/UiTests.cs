using Evtelio.UI;
using EvtelioHost;
using Xunit;

namespace Evtelio.Tests
{
    public class UiTests
    {
        [Fact]
        public void J17_ImpressumIsShownFourWrappedLinesPerPage()
        {
            App.ToMainMenu();
            App.Do("tap Settings", "wait 1", "tap Impressum", "wait 1");
            TextWithPaginator paginator = Program.Find("ImpressumText").GetComponent<TextWithPaginator>();

            // 30 characters per line at font size 20 and width 300: nine lines, the last page partial.
            Assert.Equal(2, paginator.PageCount);
            Assert.Equal("Evtelio\nExample Street 1\n12345 Example City\nsupport@app.example", paginator.text);
            App.Do("tap NextPage", "tap NextPage", "tap NextPage");
            Assert.Equal("the parks.", paginator.text);
            App.Do("tap PrevPage", "tap PrevPage");
            Assert.Equal("Evtelio\nExample Street 1\n12345 Example City\nsupport@app.example", paginator.text);
        }
    }
}
