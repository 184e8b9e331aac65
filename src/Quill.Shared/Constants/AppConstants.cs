/*
 * Holds compile-time constants shared across the app: name and version, prekey batch, count and
 * rotation limits, token lifetimes and lockout, message and file size caps, auto-lock and rate
 * limits, cleanup intervals and key-derivation info strings. As const fields, their values are
 * baked into each compiled consumer, so changing one means rebuilding those callers.
 */
namespace Quill.Shared.Constants;

public static class AppConstants
{
    public const string AppName = "Quill";
    public const string AppVersion = "1.0.0";

    // Key Management
    public const int OneTimePreKeyBatchSize = 100;
    public const int MinOneTimePreKeys = 10;
    public const int MaxOneTimePreKeys = 1000;
    public const int SignedPreKeyRotationDays = 7;
    public const int PreKeyExpirationDays = 90;

    // Authentication
    public const int JwtExpirationMinutes = 15;
    public const int RefreshTokenExpirationDays = 30;
    public const int MaxFailedLoginAttempts = 5;
    public const int LockoutMinutes = 30;

    // Messages
    public const int MaxMessageSizeBytes = 65536; // 64 KB
    public const int MaxOfflineQueueDays = 30;
    /// <summary>
    /// Counted in megabytes, while the message cap above counts bytes.
    /// </summary>
    public const int MaxFileAttachmentSizeMB = 50;

    // Security
    public const int AutoLockTimeoutSeconds = 300;
    public const int ClipboardClearSeconds = 30;
    public const int MaxTrustedDevices = 5;

    // Rate Limiting
    public const int RateLimitAuthPerMinute = 10;
    public const int RateLimitMessagesPerMinute = 100;
    public const int RateLimitDestroyAllPer10Minutes = 1;

    // Cleanup
    public const int OfflineQueueCleanupMinutes = 5;
    public const int SessionCleanupMinutes = 60;

    // Crypto Protocol Info Strings
    public const string X3DHInfoString = "QuillX3DH";
    public const string RatchetInfoString = "QuillRatchet";
}
