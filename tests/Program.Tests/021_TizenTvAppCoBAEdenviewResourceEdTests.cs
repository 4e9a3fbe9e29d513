using Tizen.Tv.App.CoBA.Edenview.ResourceEdenView;
using Xunit;

namespace Program.Tests
{
    /// <summary>021: the Eden view's texts, looked up by type in the TV menu language.</summary>
    [Collection("Host")]
    public class ResourceEdenViewTests
    {
        [Fact]
        public void TextGivesTheStringOfTheType()
        {
            Assert.Equal("TV_SID_EDEN_ON_NOW", ResourceEdenView.Text(ResourceEdenView.TextType.OnNow));
        }

        [Fact]
        public void AValueOutsideTheEnumGivesNoText()
        {
            Assert.Null(ResourceEdenView.Text((ResourceEdenView.TextType)999));
        }
    }
}
