#pragma warning disable 1591

namespace IxteNex {
	[System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource : _Microsoft.Android.Resource.Designer.ResourceConstant {
		
		static Resource() {
		}
		
		public Resource() {
		}
	}
}
