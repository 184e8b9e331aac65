/*
 * Reports push-token registration success, optional registration and device ids, or an error; the
 * second type names a device id to unregister.
 */
namespace Quill.Shared.Models;

public sealed class RegisterPushTokenResponse
{
    public bool Success { get; set; }
    public string? RegistrationId { get; set; }
    public string? DeviceId { get; set; }
    public string? ErrorMessage { get; set; }
}

public sealed class UnregisterPushTokenRequest
{
    public string DeviceId { get; set; } = string.Empty;
}
