// Stand-in for the RMSLib.AppData validation types, which can't be had: the findings of one
// validation.
using System.Collections.Generic;
using System.Linq;

namespace RMSLib.AppData
{
    public class ValidationResult
    {
        public List<ValidationResultItem> Items { get; } = new List<ValidationResultItem>();

        public void Add(string fieldName, ValidationResultType resultType, string errorMessage)
        {
            Items.Add(new ValidationResultItem(fieldName, resultType, errorMessage));
        }

        /// <summary>
        /// The first item about the field, or null.
        /// </summary>
        public ValidationResultItem FindByFieldName(string fieldName)
        {
            return Items.FirstOrDefault(x => x.FieldName == fieldName);
        }

        /// <summary>
        /// The items of both; with errorsFirst, errors come before warnings, so a field named by
        /// both is found as an error.
        /// </summary>
        public static ValidationResult Combine(ValidationResult a, ValidationResult b, bool errorsFirst)
        {
            var result = new ValidationResult();
            var items = a.Items.Concat(b.Items);
            result.Items.AddRange(errorsFirst ? items.OrderBy(x => x.ResultType == ValidationResultType.Error ? 0 : 1) : items);
            return result;
        }
    }
}
