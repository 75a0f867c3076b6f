// Stand-in for Unity's UnityEngine.MissingReferenceException: thrown for a destroyed object's use.
namespace UnityEngine
{
    public class MissingReferenceException : System.Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }
}
