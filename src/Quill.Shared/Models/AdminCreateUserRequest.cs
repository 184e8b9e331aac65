namespace Quill.Shared.Models;

/// <summary>
/// Body for an admin creating a user with a first password.
/// </summary>
public sealed class AdminCreateUserRequest
{
    public string Username { get; set; } = string.Empty;
    public string Password { get; set; } = string.Empty;
}
