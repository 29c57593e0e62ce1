/*
 * Password reset form data: the new password, its confirmation, and the account and invite-link
 * GUIDs. Its rules are data annotations, so they run only when a validator checks the model.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace TorbeLia.Models
{
    public class PasswordResetModel
    {
        /// <summary>
        /// Required, the regex and StringLength must all pass. The regex needs at least three of
        /// four classes: uppercase, lowercase, digit and a listed symbol. StringLength caps the
        /// length at 16, so the accepted length is 8 to 16. 'Abcdefg1' passes; 'abcdefgh' fails.
        /// </summary>
        [Required(ErrorMessage = "New Password is required.")]
        [RegularExpression(@"^((?=.*[A-Z])(?=.*[a-z])(?=.*\d)|(?=.*[a-z])(?=.*\d)(?=.*[$%&!@#^*()~`,<.>;:?|_+=\/\-\\\[\]\{\}])|(?=.*[A-Z])(?=.*\d)(?=.*[$%&!@#^*()~`,<.>;:?|_+=\/\-\\\[\]\{\}])|(?=.*[A-Z])(?=.*[a-z])(?=.*[$%&!@#^*()~`,<.>;:?|_+=\/\-\\\[\]\{\}])).{8,50}$",
            ErrorMessage = "Passwords must be 8 to 20 characters in length and have 3 of the 4 conditions listed above.")]
        [StringLength(16, MinimumLength = 8)]
        [DataType(DataType.Password)]
        public string? NewPassword { get; set; }

        [Required(ErrorMessage = "Verify Password is required.")]
        [Compare("NewPassword", ErrorMessage = "The new password and verify password do not match.")]
        [RegularExpression(@"^((?=.*[A-Z])(?=.*[a-z])(?=.*\d)|(?=.*[a-z])(?=.*\d)(?=.*[$%&!@#^*()~`,<.>;:?|_+=\/\-\\\[\]\{\}])|(?=.*[A-Z])(?=.*\d)(?=.*[$%&!@#^*()~`,<.>;:?|_+=\/\-\\\[\]\{\}])|(?=.*[A-Z])(?=.*[a-z])(?=.*[$%&!@#^*()~`,<.>;:?|_+=\/\-\\\[\]\{\}])).{8,50}$",
            ErrorMessage = "Passwords must be 8 to 20 characters in length and have 3 of the 4 conditions listed above.")]
        [StringLength(16, MinimumLength = 8)]
        [DataType(DataType.Password)]
        public string? VerifyNewPassword { get; set; }

        public Guid AccountGuid { get; set; }

        public Guid InviteLinkGuid { get; set; }
    }
}
