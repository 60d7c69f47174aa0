/*
 * Forget accepts a task and does nothing with it.
 */
using System.Threading.Tasks;

public static class TaskExtension
{
    public static void Forget(this Task task)
    {
    }
}
