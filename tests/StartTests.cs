using System;
using System.Windows.Forms;
using Xunit;
using Spy;
using static SpyTests.SpyTest;

namespace SpyTests
{
	public class StartTests
	{
		[Fact]
		public void RegisterIsRefusedWithoutTheLicenceServer()
		{
			NewData();
			var spy = NewSpy();
			Assert.Equal("试用版本请使用联机方式!", Call(spy, "Register"));
		}
	}
}
