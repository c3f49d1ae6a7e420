// Stand-in for Unity.Collections and Unity.Collections.LowLevel.Unsafe: Allocator, NativeArray<T> (managed array), UnsafeUtility.SizeOf.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Unity.Collections
{
    public enum Allocator
    {
        Invalid = 0,
        None = 1,
        Temp = 2,
        TempJob = 3,
        Persistent = 4
    }

    public enum NativeArrayOptions
    {
        UninitializedMemory = 0,
        ClearMemory = 1
    }

    public struct NativeArray<T> : IDisposable, IEnumerable<T> where T : struct
    {
        private T[] items;

        public NativeArray(int length, Allocator allocator, NativeArrayOptions options = NativeArrayOptions.ClearMemory)
        {
            items = new T[length];
        }

        public NativeArray(T[] array, Allocator allocator)
        {
            items = (T[])array.Clone();
        }

        public int Length { get { return items != null ? items.Length : 0; } }
        public bool IsCreated { get { return items != null; } }

        public T this[int index]
        {
            get { return items[index]; }
            set { items[index] = value; }
        }

        public T[] ToArray()
        {
            return (T[])items.Clone();
        }

        public void CopyFrom(T[] array)
        {
            Array.Copy(array, items, items.Length);
        }

        public void CopyTo(T[] array)
        {
            Array.Copy(items, array, items.Length);
        }

        public void Dispose()
        {
            items = null;
        }

        public IEnumerator<T> GetEnumerator()
        {
            return ((IEnumerable<T>)(items ?? new T[0])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace Unity.Collections.LowLevel.Unsafe
{
    public static class UnsafeUtility
    {
        public static int SizeOf<T>() where T : struct
        {
            return Marshal.SizeOf<T>();
        }
    }
}
