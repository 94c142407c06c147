using WellaVo.ViewModel;
using Xunit;

namespace WellaVo.Tests
{
    [Collection("Program")]
    public class ViewModelTests
    {
        [Fact]
        public void Probe()
        {
            var t = typeof(MainWindowViewModel);
            var o = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            Assert.NotNull(o);
        }
    }
}
