/*
 * Carries one WebRTC ICE candidate for a call; only SdpMid is nullable.
 */
namespace Quill.Shared.Models;

public sealed class IceCandidateDto
{
    public string CallId { get; set; } = string.Empty;
    public string Candidate { get; set; } = string.Empty;
    public string? SdpMid { get; set; }
    public int SdpMLineIndex { get; set; }
}
