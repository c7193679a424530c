/*
 * Exposes permission group data operations as a module service. The module class names the
 * provider interface and the service type as generic arguments of ProviderModuleBase. The service
 * implements each interface method by fetching an IPermissionGroupProvider from
 * DataProviderManager on every call and passing the arguments through unchanged. Each call runs
 * inside ModuleUtils.TryFunc with the shared class logger.
 */
namespace DALNETEC.Core.Modules {

	/// <summary>
	/// <para>Provider module for PermissionGroupProvider</para>
	///</summary>
	[KudySharp.Frameworks.ModuleFramework.ModuleAttribute(ServiceName = "PermissionGroupProviderService", ServiceDescription = "")]
	public class PermissionGroupProviderModule: ProviderModuleBase<PermissionGroupProviderModule, DALNETEC.Core.Data.IProvider.IPermissionGroupProvider, PermissionGroupProviderService> {

		#region Overrides of ModuleBase

		/// <summary>
		/// Overrides the ModuleBase token with a fixed string literal that is the same on every
		/// read.
		/// </summary>
		public override string Token {
			get {
				return "e1362e206fe173196bddbffb10ee50c01aea05046835";
			}
		}

		#endregion

	}

	/// <summary>
	/// Holds no state of its own apart from the logger, so every result comes from whatever
	/// provider DataProviderManager returns when the method runs.
	/// </summary>
	public sealed class PermissionGroupProviderService: DALNETEC.Core.Data.IProvider.IPermissionGroupProvider {

		/// <summary>
		/// Static, so all instances share one logger, which is handed to ModuleUtils.TryFunc on
		/// every call.
		/// </summary>
		private static DALNETEC.Core.LogManager.Logger logger = DALNETEC.Core.LogManager.GetCurrentClassLogger();

		#region Implementation of IPermissionGroupProvider

		public bool Add(System.Guid systemId, string name) {

			// The provider is looked up inside the lambda, so the lookup itself also runs within
			// TryFunc.
			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().Add(systemId, name));

		}

		public bool EditById(System.Guid id, string name) {

			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().EditById(id, name));

		}

		public bool DeleteByIds(System.Guid[] ids) {

			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().DeleteByIds(ids));

		}

		/// <summary>
		/// The ids array is passed on exactly as received; this method neither copies nor checks
		/// it.
		/// </summary>
		public bool SetOrderByIds(System.Guid[] ids) {

			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().SetOrderByIds(ids));

		}

		public DALNETEC.Core.Models.PermissionGroupModel GetById(System.Guid id) {

			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().GetById(id));

		}

		/// <summary>
		/// The list comes straight from the provider's result, and TryFunc returns it.
		/// </summary>
		public System.Collections.Generic.List<System.Guid> GetSystemIdsByIds(System.Guid[] ids) {

			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().GetSystemIdsByIds(ids));

		}

		public System.Collections.Generic.List<DALNETEC.Core.Models.PermissionGroupModel> GetAllBySystemId(System.Guid systemId) {

			return ModuleUtils.TryFunc(logger, () => DALNETEC.Core.Data.DataProviderManager.Get<DALNETEC.Core.Data.IProvider.IPermissionGroupProvider>().GetAllBySystemId(systemId));

		}

		#endregion

	}
}
