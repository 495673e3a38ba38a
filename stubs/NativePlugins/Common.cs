// Stand-in for the native plug-in kit's shared pieces: the singleton holder and the result model.
namespace SA.Common.Pattern
{
    /// <summary>Holds the one instance of T, made on first use.</summary>
    public static class Singleton<T> where T : class, new()
    {
        static T instance;
        public static T Instance => instance ??= new T();
    }
}

namespace SA.Common.Models
{
    public class Result
    {
        public Result(bool succeeded) { IsSucceeded = succeeded; }
        public bool IsSucceeded { get; }
    }
}
