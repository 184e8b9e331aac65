/*
 * Lists the reasons a call ended; Hangup is the default zero value.
 */
namespace Quill.Shared.Models;

public enum CallEndReason
{
    Hangup,
    Declined,
    Missed,
    Failed,
    Busy,
}
