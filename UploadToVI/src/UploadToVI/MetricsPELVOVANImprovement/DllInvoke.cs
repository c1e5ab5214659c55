/*
 * Loads a native library by path and hands out managed delegates bound to its exported functions.
 * The handle lives until Release or the finalizer frees it, so delegates from Invoke must not be
 * called afterwards.
 */
using System;
using System.Runtime.InteropServices;
namespace UploadToVI.MetricsPELVOVANImprovement
{
    public class DllInvoke
    {
        private IntPtr _HModule = IntPtr.Zero;
        public DllInvoke(string dllPath)
        {
            Release();
            if (null != dllPath)
            {
                _HModule = NativeMethods.LoadLibrary(dllPath);
            }
        }

        ~DllInvoke()
        {
            Release();
        }
        /// <summary>
        /// Returns null when the export lookup yields zero; funType must be a delegate type
        /// matching the native signature.
        /// </summary>
        public Delegate Invoke(string funName, Type funType)
        {
            IntPtr addr = NativeMethods.GetProcAddress(_HModule, funName);
            if (IntPtr.Zero == addr)
                return null;
            return Marshal.GetDelegateForFunctionPointer(addr, funType);
        }
        public void Release()
        {
            if (IntPtr.Zero != _HModule)
            {
                NativeMethods.FreeLibrary(_HModule);
                _HModule = IntPtr.Zero;
            }
        }
    }
}
