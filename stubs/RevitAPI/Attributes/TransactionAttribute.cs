// Stand-in for the Revit API, written for this project: how a command's transactions are run.
namespace Autodesk.Revit.Attributes
{
    public enum TransactionMode { Manual }

    [System.AttributeUsage(System.AttributeTargets.Class)]
    public class TransactionAttribute : System.Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }
        public TransactionMode Mode { get; }
    }
}
