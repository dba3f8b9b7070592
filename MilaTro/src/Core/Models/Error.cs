/*
 * Pairs an error name with its message text, both plain strings.
 */
namespace MilaTro.Core.Models;

public class Error
{
    public string Name { get; set; }

    public string Message { get; set; }
}
