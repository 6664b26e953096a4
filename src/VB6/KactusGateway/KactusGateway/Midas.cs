/*
 * Declares the IDispatch-only COM interface for the seven AS_ provider calls that
 * AppServerComAdapter forwards to the service. BStr attributes marshal strings as BSTR. The [In,
 * Out] ref parameters let updated OwnerData and Params values travel back to the COM caller.
 */
using System.Runtime.InteropServices;

namespace KactusGateway.Midas
{
    [ComVisible(true)]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [Guid("3D769126-7C5C-4B8B-9D88-03B6CA0FA67F")]
    public interface IAppServer
    {
        /// <summary>
        /// Unlike the others, this return value carries no MarshalAs attribute, so default object
        /// marshalling applies.
        /// </summary>
        object AS_ApplyUpdates([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In] object Delta, [In] int MaxErrors, out int ErrorCount, [In, Out] ref object OwnerData);
        /// <summary>
        /// UnmanagedType.Struct on an object return marshals it as a VARIANT.
        /// </summary>
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object AS_GetRecords([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In] int Count, out int RecsOut, [In] int Options, [In, MarshalAs(UnmanagedType.BStr)] string CommandText, [In, Out] ref object Params, [In, Out] ref object OwnerData);
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object AS_DataRequest([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In] object Data);
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object AS_GetProviderNames();
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object AS_GetParams([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In, Out] ref object OwnerData);
        [return: MarshalAs(System.Runtime.InteropServices.UnmanagedType.Struct)]
        object AS_RowRequest([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In] object Row, [In] int RequestType, [In, Out] ref object OwnerData);
        void AS_Execute([In, MarshalAs(UnmanagedType.BStr)] string ProviderName, [In, MarshalAs(UnmanagedType.BStr)] string CommandText, [In, Out] ref object Params, [In, Out] ref object OwnerData);
    }
}
