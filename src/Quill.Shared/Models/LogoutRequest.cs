/*
 * Carries an optional refresh token, which may be null.
 */
namespace Quill.Shared.Models;

public sealed class LogoutRequest
{
    public string? RefreshToken { get; set; }
}
