/*
 * Pairs a user id with raw identity key bytes, both defaulting to empty.
 */
namespace Quill.Shared.Models;

public sealed class IdentityKeyDto
{
    public string UserId { get; set; } = string.Empty;
    public byte[] IdentityKey { get; set; } = Array.Empty<byte>();
}
