// Stands in for Rewired.Utils.ExternalTools and Rewired.Utils.Interfaces.IExternalTools.
namespace Rewired.Utils.Interfaces {
	public interface IExternalTools { }
}

namespace Rewired.Utils {
	public class ExternalTools : Rewired.Utils.Interfaces.IExternalTools { }
}
