/*
 * Declares async user lookup, listing, admin creation, suspension, reactivation and deletion; only
 * the username lookup returns a nullable result.
 */
using Quill.Shared.Models;

namespace Quill.Shared.Interfaces;

public interface IUserService
{
    Task<UserDto> GetUserByIdAsync(string userId);
    Task<UserDto?> GetUserByUsernameAsync(string username);
    Task<IReadOnlyList<UserDto>> GetAllUsersAsync();
    Task<UserDto> CreateUserAsync(AdminCreateUserRequest request);
    Task SuspendUserAsync(string userId);
    Task ReactivateUserAsync(string userId);
    Task DeleteUserAsync(string userId);
}
