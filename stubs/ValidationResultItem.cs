// Stand-in for the RMSLib.AppData validation types, which can't be had: one finding about one
// field of the edited ticket.
namespace RMSLib.AppData
{
    public enum ValidationResultType { Error, Warning }

    public class ValidationResultItem
    {
        public ValidationResultItem(string fieldName, ValidationResultType resultType, string errorMessage)
        {
            FieldName = fieldName;
            ResultType = resultType;
            ErrorMessage = errorMessage;
        }

        public string FieldName { get; }

        public ValidationResultType ResultType { get; }

        public string ErrorMessage { get; }
    }
}
