/*
 * Fails validation unless the value converts to true; on failure the message is formatted with the
 * field's display name, and returning null signals success.
 */
using LANRENEX.Models.Database;

namespace LANRENEX.Helpers
{
    using System;
    using System.ComponentModel.DataAnnotations;
    using System.Linq.Expressions;

    public class AlwaysTrueAttribute : ValidationAttribute
    {
        public AlwaysTrueAttribute() { }

        protected override ValidationResult IsValid(object value, ValidationContext validationContext)
        {
            // Null converts to false and fails; a string that is not "true" or "false", in any
            // case, makes Convert throw FormatException.
            var actual = Convert.ToBoolean(value);
            if (!actual)
            {
                return new ValidationResult(FormatErrorMessage(validationContext.DisplayName));
            }
            return null;            
        }
    }
}
