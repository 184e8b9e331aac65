namespace Quill.Shared.Models;

/// <summary>
/// A user as the user service returns it, found by id or by username.
/// </summary>
public sealed class UserDto
{
    public string Id { get; set; } = string.Empty;
    public string Username { get; set; } = string.Empty;
}
