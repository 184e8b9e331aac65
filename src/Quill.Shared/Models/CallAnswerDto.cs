/*
 * Pairs a call id with an SDP answer; both default to empty.
 */
namespace Quill.Shared.Models;

public sealed class CallAnswerDto
{
    public string CallId { get; set; } = string.Empty;
    public string Sdp { get; set; } = string.Empty;
}
