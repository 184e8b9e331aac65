/*
 * Reports a call's end; an unset Reason defaults to Hangup.
 */
namespace Quill.Shared.Models;

public sealed class CallEndedDto
{
    public string CallId { get; set; } = string.Empty;
    public CallEndReason Reason { get; set; }
}
