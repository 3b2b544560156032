using System.Windows.Forms;
using Xunit;

namespace CopyMouseAndKeys.Tests
{
    public class HotkeyTests
    {
        [Fact]
        public void ComboListsLettersAToZ()
        {
            ComboBox combo = new ComboBox();
            foreach (string letter in CommonHelper.GetLetters())
            {
                combo.Items.Add(new ComboBoxData { Text = "按键 " + letter, Value = letter });
            }

            // GetLetters must give exactly 26 letters in order.
            Assert.Equal(26, combo.Items.Count);
            for (int i = 0; i < 26; i++)
            {
                ComboBoxData item = (ComboBoxData)combo.Items[i];
                Assert.Equal(((char)('A' + i)).ToString(), item.Value);
                // No DisplayMember is set, so this uses ComboBoxData.ToString, which must return
                // Text.
                Assert.Equal("按键 " + item.Value, combo.GetItemText(item));
            }
        }
    }
}
