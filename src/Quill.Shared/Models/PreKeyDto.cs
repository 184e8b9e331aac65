namespace Quill.Shared.Models;

/// <summary>
/// One one-time pre-key: its id and X25519 public key.
/// </summary>
public sealed class PreKeyDto
{
    public uint Id { get; set; }
    public byte[] PublicKey { get; set; } = Array.Empty<byte>();
}
