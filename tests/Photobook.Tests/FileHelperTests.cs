/*
 * Checks that an asset file name puts the numeric file key, an underscore and the hash before
 * .jpg, and that a name not opening with digits and an underscore gives key zero.
 */
using Elnolin.Plugins.Photobook.Helper;
using Xunit;

namespace Elnolin.Plugins.Photobook.Tests
{
	public class FileHelperTests
	{
		[Fact]
		public void AssetFileNameCarriesTheFileKeyBeforeTheHash()
		{
			// The hash itself holds an underscore, so the key can only be read up to the first
			// one.
			string name = FileHelper.BuildAssetFileName(42, "ab_c");
			Assert.Equal("42_ab_c.jpg", name);
			Assert.Equal(42, FileHelper.GetKeyPartFromAssetFileName(name));
		}

		[Theory]
		[InlineData(null)]
		[InlineData(" ")]
		[InlineData("42.jpg")]
		[InlineData("_42_x.jpg")]
		[InlineData("x42_y.jpg")]
		public void NamesWithoutAKeyPartGiveZero(string fileName)
		{
			Assert.Equal(0, FileHelper.GetKeyPartFromAssetFileName(fileName));
		}
	}
}
