/*
 * Pairs display text with a stored value; list controls show Text.
 */
namespace CopyMouseAndKeys
{
    public class ComboBoxData
    {
        public string Text { get; set; }

        public string Value { get; set; }

        public override string ToString()
        {
            return Text;
        }
    }
}
