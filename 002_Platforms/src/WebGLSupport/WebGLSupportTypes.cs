/*
 * Content kinds for WebGL text input, plus the handler type that receives a WebGLInput together
 * with a KeyboardEvent.
 */
namespace WebGLSupport
{
    public enum ContentType
    {
        Standard = 0,
        Autocorrected = 1,
        IntegerNumber = 2,
        DecimalNumber = 3,
        Alphanumeric = 4,
        Name = 5,
        EmailAddress = 6,
        Password = 7,
        Pin = 8,
        Custom = 9
    }

    public delegate void KeyboardEventHandler(WebGLInput input, KeyboardEvent keyboardEvent);
}
