/*
 * Checks Fnppt on a machine where PowerPoint cannot start. WriteToFile should still create the
 * output folder, return false and set LastErrorMessage, and each call replaces the previous
 * message. GetFileType and GetFileTypeString should round-trip and fall back to PNG.
 */
namespace Ralvanex.Utilities.Tests
{
    using System;
    using System.IO;
    using Xunit;

    /// <summary>
    /// Fnpptのテストです。(PowerPointが起動できない環境で実行します)
    /// </summary>
    public class FnpptTests
    {
        private const string PowerPointMessage = "PowerPointが起動できません。PowerPointがインストールされているかどうかを確認してください。";
        private const string OutputMessage = "ファイル出力中にエラーが発生しました。";

        [Fact]
        public void WriteToFile_PowerPointが起動できなければ出力先を作成してfalseを返す()
        {
            // A fresh GUID folder under the temp path keeps runs apart, and deck.pptx is never
            // created inside it.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string outputDir = Path.Combine(root, "a", "b");
            Fnppt fnppt = new Fnppt();

            // The nested a/b target shows that missing parent folders are created even though the
            // PowerPoint launch then fails.
            Assert.False(fnppt.WriteToFile(Path.Combine(root, "deck.pptx"), outputDir, Fnppt.FileTypes.PNG));
            Assert.True(Directory.Exists(outputDir));
            Assert.Equal(PowerPointMessage, fnppt.LastErrorMessage);
            Directory.Delete(root, true);
        }

        [Fact]
        public void WriteToFile_エラーメッセージは呼び出しごとに置き換わる()
        {
            string outputDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Fnppt fnppt = new Fnppt();

            // An empty output path yields the general output error instead of the PowerPoint
            // message.
            Assert.False(fnppt.WriteToFile("deck.pptx", "", Fnppt.FileTypes.JPG, 640, 480));
            Assert.Equal(OutputMessage, fnppt.LastErrorMessage);

            // This second failure overwrites the first message, so LastErrorMessage holds only the
            // latest call's error.
            Assert.False(fnppt.WriteToFile("deck.pptx", outputDir, Fnppt.FileTypes.BMP, 640, 480));
            Assert.Equal(PowerPointMessage, fnppt.LastErrorMessage);
            Directory.Delete(outputDir, true);
        }

        [Fact]
        public void GetFileTypeString_形式の文字列を返し未定義ならpngを返す()
        {
            Assert.Equal("png", Fnppt.GetFileTypeString(Fnppt.FileTypes.PNG));
            Assert.Equal("jpg", Fnppt.GetFileTypeString(Fnppt.FileTypes.JPG));
            Assert.Equal("bmp", Fnppt.GetFileTypeString(Fnppt.FileTypes.BMP));
            // Casting 99 gives a value with no named member, which must still map to "png".
            Assert.Equal("png", Fnppt.GetFileTypeString((Fnppt.FileTypes)99));
        }

        [Fact]
        public void GetFileType_文字列から形式を返し不明ならPNGを返す()
        {
            Assert.Equal(Fnppt.FileTypes.PNG, Fnppt.GetFileType("PNG"));
            Assert.Equal(Fnppt.FileTypes.JPG, Fnppt.GetFileType("JPG"));
            Assert.Equal(Fnppt.FileTypes.BMP, Fnppt.GetFileType("BMP"));
            Assert.Equal(Fnppt.FileTypes.PNG, Fnppt.GetFileType("gif"));
            Assert.Equal(Fnppt.FileTypes.PNG, Fnppt.GetFileType(""));
            // A null string also falls back to PNG instead of throwing.
            Assert.Equal(Fnppt.FileTypes.PNG, Fnppt.GetFileType(null));

            //GetFileTypeStringの返す文字列から元の形式に戻る
            foreach (Fnppt.FileTypes t in Enum.GetValues(typeof(Fnppt.FileTypes)))
            {
                // The round trip passes lowercase "png" while the checks above pass uppercase
                // "PNG", so both must work.
                Assert.Equal(t, Fnppt.GetFileType(Fnppt.GetFileTypeString(t)));
            }
        }
    }
}
