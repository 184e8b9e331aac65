/*
 * Carries one user id, defaulting to an empty string.
 */
namespace Quill.Shared.Models;

public sealed class GroupMemberRequest
{
    public string UserId { get; set; } = string.Empty;
}
