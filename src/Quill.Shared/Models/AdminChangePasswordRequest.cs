/*
 * Carries one new password, which defaults to an empty string, not null.
 */
namespace Quill.Shared.Models;

public sealed class AdminChangePasswordRequest
{
    public string NewPassword { get; set; } = string.Empty;
}
