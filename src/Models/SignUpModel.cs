/*
 * Sign-up form with a required user name and email, each 2 to 50 characters. UserEmail is checked
 * only for presence and length.
 */
using System.ComponentModel.DataAnnotations;

namespace TorbeLia.Models;

public class SignUpModel
{
    [Required]
    [Display( Name = "UserName")]
    [StringLength(50, MinimumLength = 2, ErrorMessage = "Name must be at least two characters.")]
    public string? UserName { get; set; }

    [Required]
    [Display( Name = "Email")]
    [StringLength(50, MinimumLength = 2, ErrorMessage = "Email must be at least two characters.")]
    public string? UserEmail { get; set; }
}
