/*
 * Holds an integer paired with a text string, exposed as read-write properties over private
 * fields.
 */
using System.Web;
namespace SelraTra.Meeting
{
    public class ReturnJson
    {
        int _value;
        string _text;

        public int value { get => _value; set => _value = value; }
        public string text { get => _text; set => _text = value; }
    }
}
