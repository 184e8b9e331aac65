/*
 * Round-trips the shared request and message models through System.Text.Json with default options.
 * This confirms that byte arrays, nested attachments and the pre-key list survive serialization
 * unchanged.
 */
using System.Text.Json;
using Quill.Shared.Models;

namespace Quill.Tests;

public class SharedModelsTests
{
    [Fact]
    public void EncryptedMessageDto_WithAttachment_SurvivesJson()
    {
        var dto = new EncryptedMessageDto
        {
            MessageId = "m1",
            SenderId = "alice",
            RecipientId = "bob",
            EncryptedPayload = new byte[] { 1, 2, 3 },
            IsPreKeyMessage = true,
            Attachment = new EncryptedAttachmentDto { EncryptedPayload = new byte[] { 9, 8 } },
        };

        // The default serializer writes byte arrays as base64 strings and reads them back.
        var copy = JsonSerializer.Deserialize<EncryptedMessageDto>(JsonSerializer.Serialize(dto))!;

        // The tuple compares the four scalar fields in one assertion.
        Assert.Equal(("m1", "alice", "bob", true), (copy.MessageId, copy.SenderId, copy.RecipientId, copy.IsPreKeyMessage));
        Assert.Equal(dto.EncryptedPayload, copy.EncryptedPayload);
        // The nested attachment must come back non-null with its own payload.
        Assert.Equal(dto.Attachment.EncryptedPayload, copy.Attachment!.EncryptedPayload);
    }

    [Fact]
    public void UploadPreKeysRequest_WithTwoPreKeys_SurvivesJson()
    {
        // OneTimePreKeys uses a collection initializer without new, which adds to the list the
        // property already holds, so that list must exist on construction.
        var request = new UploadPreKeysRequest
        {
            IdentityKey = new byte[] { 1 },
            SignedPreKeyId = 4,
            OneTimePreKeys =
            {
                new PreKeyDto { Id = 1, PublicKey = new byte[] { 2 } },
                new PreKeyDto { Id = 2, PublicKey = new byte[] { 3 } },
            },
        };

        var copy = JsonSerializer.Deserialize<UploadPreKeysRequest>(JsonSerializer.Serialize(request))!;

        Assert.Equal(request.IdentityKey, copy.IdentityKey);
        Assert.Equal(4u, copy.SignedPreKeyId);
        // Ids and first key bytes are compared in order, so reordering the list would fail the
        // test.
        Assert.Equal(
            request.OneTimePreKeys.Select(k => (k.Id, k.PublicKey[0])),
            copy.OneTimePreKeys.Select(k => (k.Id, k.PublicKey[0])));
    }
}
