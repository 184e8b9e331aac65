/*
 * Distinguishes audio from video calls; Audio is the default zero value.
 */
namespace Quill.Shared.Models;

public enum CallType
{
    Audio,
    Video,
}
