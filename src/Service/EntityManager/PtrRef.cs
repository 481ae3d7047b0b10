/*
 * Keeps a raw pointer to an unmanaged value passed by ref and returns it by ref through Get.
 */
using System.Runtime.CompilerServices;

namespace Service.EntityManager
{
    public struct PtrRef<T> where T : unmanaged
    {
        unsafe T* ptr;

        public unsafe PtrRef(ref T wp)
        {
            fixed (T* ptr = &wp)
                this.ptr = ptr;
        }

        public unsafe ref T Get() => ref *ptr;
    }

}
