/*
 * Names a new group and its member ids, starting with an empty list.
 */
namespace Quill.Shared.Models;

public sealed class CreateGroupRequest
{
    public string Name { get; set; } = string.Empty;
    public IList<string> MemberIds { get; set; } = new List<string>();
}
