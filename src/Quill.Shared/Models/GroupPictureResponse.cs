/*
 * The request sends an optional base64 picture and content type; the response returns only the
 * picture.
 */
namespace Quill.Shared.Models;

public sealed class SetGroupPictureRequest
{
    public string? ProfilePictureBase64 { get; set; }
    public string? ContentType { get; set; }
}

public sealed class GroupPictureResponse
{
    public string? ProfilePictureBase64 { get; set; }
}
