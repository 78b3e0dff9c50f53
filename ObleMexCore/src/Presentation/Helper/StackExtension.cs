using System.Collections.Generic;
using System.Linq;

namespace ObleMex.Core.Presentation.Helper
{
    /// <summary>
    /// Stack에 대한 Extension Method 정의
    /// </summary>
    public static class StackExtension
    {
        /// <summary>
        /// 첫 번째 항목을 제거
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="stack"></param>
        public static void RemoveFirst<T>(this Stack<T> stack)
        {
            // This removes the bottom item by popping to the bottom with recursion and pushing the
            // rest back, so order is kept. Recursion depth grows with the stack size, and an empty
            // stack throws from Pop.
            var tmp = stack.Pop();
            if (!stack.Any()) return;

            RemoveFirst(stack);
            // Items are pushed back in reverse pop order, which restores the original top.
            stack.Push(tmp);
        }
    }
}
