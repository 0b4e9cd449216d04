using Xunit;

namespace Tallelio.Tests
{
	public class SkeletonTests
	{
		[Fact]
		public void FrameworkAssemblyLoadsByItsName()
		{
			Assert.NotNull(System.Reflection.Assembly.Load("Tallelio.Alex"));
		}
	}
}
