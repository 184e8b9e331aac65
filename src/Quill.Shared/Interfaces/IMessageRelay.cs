/*
 * Declares asynchronous operations for relaying encrypted messages, typing indicators, and
 * delivery and read acknowledgements, each keyed by string ids.
 */
using Quill.Shared.Models;
using System.Threading.Tasks;

namespace Quill.Shared.Interfaces;

public interface IMessageRelay
{
    Task SendEncryptedMessageAsync(EncryptedMessageDto message);
    Task SendTypingIndicatorAsync(string conversationId, string userId);
    Task AcknowledgeDeliveryAsync(string messageId);
    Task AcknowledgeReadAsync(string messageId);
}
