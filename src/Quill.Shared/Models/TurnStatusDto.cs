namespace Quill.Shared.Models;

/// <summary>
/// Result of the admin VerifyTurn call. Describes whether the server's
/// TURN configuration is complete and whether the server could reach
/// the TURN port.
/// </summary>
public sealed class TurnStatusDto
{
    /// <summary>EnableTurn is on and a host is configured.</summary>
    public bool Configured { get; set; }

    /// <summary>TurnSharedSecret is set and long enough to be usable.</summary>
    public bool SecretConfigured { get; set; }

    /// <summary>
    /// Host and ports show what was probed, even when the probe failed.
    /// </summary>
    public string? Host { get; set; }
    public int Port { get; set; }

    /// <summary>0 if TLS disabled.</summary>
    public int TlsPort { get; set; }

    /// <summary>
    /// Whether the configured host and port responded to a reachability
    /// probe.
    /// </summary>
    public bool Reachable { get; set; }

    /// <summary>
    /// Round-trip time of the probe, in milliseconds. Null when
    /// unreachable.
    /// </summary>
    public long? LatencyMs { get; set; }

    /// <summary>
    /// Public address the probe saw, when one was reported; otherwise null.
    /// </summary>
    public string? ReflexiveAddress { get; set; }

    /// <summary>Human-readable failure reason when Reachable is false.</summary>
    public string? Error { get; set; }

    /// <summary>
    /// Time of the check, so a stale result can be told from a fresh one.
    /// </summary>
    public DateTime CheckedAt { get; set; }
}
