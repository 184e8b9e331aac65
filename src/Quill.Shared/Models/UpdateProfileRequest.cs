namespace Quill.Shared.Models;

/// <summary>
/// Self-service profile update. All fields are optional; a null field
/// means "leave that field unchanged".
/// </summary>
public sealed class UpdateProfileRequest
{
    /// <summary>
    /// An empty string is not null, so it is treated as a value, not as unchanged.
    /// </summary>
    public string? DisplayName { get; set; }

    /// <summary>Picture bytes as base64. Null leaves the picture unchanged.</summary>
    public string? ProfilePictureBase64 { get; set; }

    /// <summary>
    /// Type of the picture bytes, sent along with ProfilePictureBase64.
    /// </summary>
    public string? ContentType { get; set; }
}
