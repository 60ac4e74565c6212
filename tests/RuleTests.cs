/*
 * Checks the rules the jobs rest on one by one, mostly without windows or players: time strings,
 * file-name filtering and unique names, the XML dictionary, the screenshot and converted-video
 * caches, the ffmpeg argument string and its progress parsing, culture independence, page
 * generation, and the raw HTTP request parser. The item helper builds a 640x360, 20-second
 * VideoItem with the whole clip selected, and each check changes only the fields it is about.
 * Static Project settings such as preview mode, target size and bitrate stay changed after a
 * check, so checks set them before use and some reset them at the end.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using HTML5VideoPlayer;
using LibMPlayerCommon;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules that the jobs rest on: times, names, the caches, the ffmpeg command, its
    /// progress, the page and the request parser.
    /// </summary>
    public class RuleTests
    {
        [Fact]
        public void TimeConversionBothWays()
        {
            // 90061 seconds is 25 hours (90000) plus 1 minute plus 1 second; hours are not wrapped
            // at 24.
            Assert.Equal("25:01:01", TimeConversion.ConvertTimeHHMMSS(90061));
            Assert.Equal("00:00:59", TimeConversion.ConvertTimeHHMMSS(59));
            // Negative seconds throw, and exactly System.Exception, since Assert.Throws checks the
            // exact type.
            Assert.Throws<Exception>(() => TimeConversion.ConvertTimeHHMMSS(-1));
            // One-digit hours and fractional seconds are read: 3600 + 120 + 3.5 = 3723.5.
            Assert.Equal(3723.5, TimeConversion.ConvertTimeHHMMSS("1:02:03.5"));
            // Two fields are read as minutes and seconds: 2 * 60 + 5 = 125.
            Assert.Equal(125, TimeConversion.ConvertTimeHHMMSS("02:05"));
            // Empty fields count as zero.
            Assert.Equal(0, TimeConversion.ConvertTimeHHMMSS("::"));
        }

        [Fact]
        public void FilterFilePathStringKeepsOnlyLowerCaseLettersAndDigits()
        {
            // Spaces, parentheses and the dot are dropped and capitals lowered, so the extension
            // stays in the result.
            Assert.Equal("myclip1avi", Project.FilterFilePathString("My Clip (1).AVI"));
            // Input made only of symbols leaves an empty string.
            Assert.Equal("", Project.FilterFilePathString("~!@ #"));
            // é (233) maps to 233 % 26 + 'a' = 'z'.
            Assert.Equal("cafz", Project.FilterFilePathString("Café"));
        }

        [Fact]
        public void UniqueNamesSkipWhatIsAlreadyThere()
        {
            string folder = Path.Combine(TestHelpers.Folder, "unique");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "clip.mp4"), "");
            File.WriteAllText(Path.Combine(folder, "clip-1.mp4"), "");
            File.WriteAllText(Path.Combine(folder, "bare"), "");
            File.WriteAllText(Path.Combine(folder, "other.webm"), "");

            // clip.mp4 and clip-1.mp4 both exist, so the counter reaches -2; the path is joined
            // with a backslash.
            Assert.Equal(folder + "\\clip-2.mp4", Project.getUniqueFullFilePath(folder, "clip", "mp4"));
            // With an empty extension no dot is appended to the name.
            Assert.Equal(folder + "\\bare-1", Project.getUniqueFullFilePath(folder, "bare", ""));
            // A base name counts as taken when a file exists with any one of the given extensions,
            // here other.webm.
            Assert.Equal("other-1", Project.getUniqueFileNameNoExtInFolder(folder, "other", new[] { "ogv", "webm", "mp4" }));
            // clip.mp4 and clip-1.mp4 block those names even though no .ogv exists for them.
            Assert.Equal("clip-2", Project.getUniqueFileNameNoExtInFolder(folder, "clip", new[] { "ogv", "mp4" }));
            // A name with no file behind it comes back unchanged, without a suffix.
            Assert.Equal("fresh", Project.getUniqueFileNameNoExtInFolder(folder, "fresh", new[] { "ogv" }));
        }

        [Fact]
        public void SerializableStringDictionaryRoundTrip()
        {
            SerializableStringDictionary dict = new SerializableStringDictionary();
            dict["Key One"] = "value 1";
            dict["two"] = "c:\\videos\\clip.mp4";
            XmlSerializer xml = new XmlSerializer(typeof(SerializableStringDictionary));
            StringWriter writer = new StringWriter();
            xml.Serialize(writer, dict);

            SerializableStringDictionary back = (SerializableStringDictionary)xml.Deserialize(new StringReader(writer.ToString()));
            Assert.Equal(2, back.Count);
            // Looking up "key one" finds the value stored under "Key One", so keys match without
            // regard to case.
            Assert.Equal("value 1", back["key one"]);
            Assert.Equal("c:\\videos\\clip.mp4", back["two"]);

            // As a member, and when empty, it reads up to its own end tag and no further.
            XmlSerializer holderXml = new XmlSerializer(typeof(DictionaryHolder));
            foreach (SerializableStringDictionary member in new[] { dict, new SerializableStringDictionary() })
            {
                writer = new StringWriter();
                holderXml.Serialize(writer, new DictionaryHolder { Dictionary = member, After = "next" });
                DictionaryHolder holder = (DictionaryHolder)holderXml.Deserialize(new StringReader(writer.ToString()));
                Assert.Equal(member.Count, holder.Dictionary.Count);
                Assert.Equal("next", holder.After);
            }
        }

        /// <summary>
        /// XmlSerializer handles only public types, so the holder class is public.
        /// </summary>
        public class DictionaryHolder
        {
            public SerializableStringDictionary Dictionary;
            public string After;
        }

        static VideoItem item(string name)
        {
            VideoItem vi = new VideoItem(Path.Combine(TestHelpers.Folder, name));
            vi.videoWidth = 640;
            vi.videoHeight = 360;
            vi.mediaDuration = 20;
            vi.startPosition = 0;
            vi.selectDuration = 20;
            return vi;
        }

        [Fact]
        public void ScreenshotCacheFollowsTheClipSettings()
        {
            VideoItem vi = item("shot-rule.avi");
            // The screenshot path comes from the cache naming for this clip, and a small file is
            // written there.
            string shot = Project.strScreenshotFullPathNoExtForVideoCache(vi) + ".jpg";
            File.WriteAllText(shot, "jpeg");

            Project.setStrVideoScreenshotValue(vi, shot);
            Assert.Equal(shot, Project.strVideoScreenshotValue(vi));
            vi.nRotate = 1;
            // The rotation is part of the cache key, so a rotated clip has no screenshot entry.
            Assert.Null(Project.strVideoScreenshotValue(vi));
            vi.nRotate = 0;
            Project.setStrVideoScreenshotValue(vi, shot + ".missing");
            // An entry whose file does not exist reads as null.
            Assert.Null(Project.strVideoScreenshotValue(vi));
        }

        [Fact]
        public void ConvertedVideoCacheKeysAndRemoval()
        {
            VideoItem vi = item("cache-rule.avi");
            Project.isPreviewMode = true;
            string noExt = Project.strConvertedFileFullPathNoExtForVideoCache(vi);
            // Files are made so the stored paths exist; the lookups below find only paths whose
            // file exists.
            File.WriteAllText(noExt + ".webm", "webm");
            File.WriteAllText(noExt + ".txt", "text");

            Project.setStrConvertedVideoLibValue(vi, noExt + ".webm");
            Project.setStrConvertedVideoLibValue(vi, noExt + ".txt");
            // Storing the .txt path leaves the WebM entry in place, and no MP4 entry exists.
            Assert.Equal(noExt + ".webm", Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeWebM));
            Assert.Null(Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeMP4));

            // Output mode, unregistered, and another start each make another key.
            Project.isPreviewMode = false;
            Assert.Null(Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeWebM));
            Project.isPreviewMode = true;
            vi.startPosition = 5;
            Assert.Null(Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeWebM));
            vi.startPosition = 0;

            // Storing null clears the clip's WebM entry.
            Project.setStrConvertedVideoLibValue(vi, null);
            Assert.Null(Project.strConvertedVideoLibValue(vi, Project.cstVideoTypeWebM));
        }

        /// <summary>
        /// The output path and preview flag are fixed, so each check varies only the clip and the
        /// video type.
        /// </summary>
        static string command(VideoItem vi, Project.WebVideoType type, bool preview)
        {
            return Project.MakeFFMpegCommandParam("out\\file", vi, type, preview);
        }

        [Fact]
        public void FFMpegCommandSizeBitrateAndDuration()
        {
            VideoItem vi = item("command.avi");
            vi.videoWidth = 1280;
            vi.videoHeight = 720;
            vi.mediaDuration = 300;
            vi.startPosition = 10;
            vi.selectDuration = 200;
            // Bitrate and framerate 0 leave both to the program, with a 640x360 target.
            Project.videoBitrate = 0;
            Project.videoFramerate = 0;
            Project.videoSizeWidth = 640;
            Project.videoSizeHeight = 360;

            string p = command(vi, Project.WebVideoType.MP4, false);
            // The 1280x720 source is scaled down to 640x360, and 2000k is the bitrate chosen for
            // that size.
            Assert.StartsWith("-y -i \"" + vi.pathName + "\" -vcodec libx264 -acodec libfaac -s 640x360 -b:v 2000k ", p);
            // Output is capped at 120 seconds: a 200-second selection from start 10 gives -t 120.
            Assert.Contains("-ss 10 -t 120 ", p);
            Assert.Contains("-flags +loop+mv4", p);
            // The same 2000k figure is used for -bt, -maxrate and -bufsize.
            Assert.Contains(" -bt 2000k -maxrate 2000k -bufsize 2000k ", p);
            Assert.EndsWith("\"out\\file\"", p);
            // Framerate 0 adds no -r option.
            Assert.DoesNotContain("-r ", p);

            // Preview always converts 6 seconds.
            Assert.Contains("-t 6 ", command(vi, Project.WebVideoType.WEBM, true));
            vi.startPosition = 250;
            // Start 250 in a 300-second clip leaves 50 seconds, below the 120-second cap.
            Assert.Contains("-t 50 ", command(vi, Project.WebVideoType.WEBM, false));

            string ogv = command(vi, Project.WebVideoType.THEORA_OGG, false);
            Assert.Contains("-vcodec libtheora -acodec libvorbis ", ogv);
            // The -flags option is added for MP4 but not for Theora.
            Assert.DoesNotContain("-flags", ogv);

            // No upscaling.
            vi.videoWidth = 320;
            vi.videoHeight = 240;
            // A 320x240 source is smaller than the 640x360 target, so no -s is written.
            Assert.DoesNotContain("-s ", command(vi, Project.WebVideoType.WEBM, false));

            Project.videoSizeWidth = 854;
            Project.videoSizeHeight = 480;
            // An 854x480 target gives 3500k and 1920x1080 gives 4500k.
            Assert.Contains("-b:v 3500k", command(vi, Project.WebVideoType.WEBM, false));
            Project.videoSizeWidth = 1920;
            Project.videoSizeHeight = 1080;
            Assert.Contains("-b:v 4500k", command(vi, Project.WebVideoType.WEBM, false));
            Project.videoSizeWidth = 2560;
            Project.videoSizeHeight = 1440;
            p = command(vi, Project.WebVideoType.MP4, false);
            // A 2560x1440 target gets no -b:v, yet -bt still says 2000k.
            Assert.DoesNotContain("-b:v", p);
            Assert.Contains("-bt 2000k", p);

            Project.videoBitrate = 1234;
            Project.videoFramerate = 25;
            p = command(vi, Project.WebVideoType.MP4, false);
            // An explicit bitrate replaces the chosen one in every place, and framerate 25 adds -r
            // 25 right after it.
            Assert.Contains("-b:v 1234k -r 25 ", p);
            Assert.Contains("-maxrate 1234k", p);
            // The statics are put back for the checks that follow.
            Project.videoBitrate = 0;
            Project.videoFramerate = 0;
            Project.videoSizeWidth = 640;
            Project.videoSizeHeight = 360;
        }

        [Fact]
        public void FFMpegCommandAppliesRotationBeforeFlipBeforeMirror()
        {
            VideoItem vi = item("filters.avi");
            vi.nRotate = 2;
            vi.bFlip = true;
            vi.bMirror = true;
            // Only one transform follows yadif: rotation 2 gives transpose=2 and hides flip and
            // mirror, without rotation flip beats mirror, and mirror appears only alone.
            Assert.Contains("-vf yadif=1:-1:1,transpose=2 ", command(vi, Project.WebVideoType.WEBM, true));
            vi.nRotate = 0;
            Assert.Contains("-vf yadif=1:-1:1,vflip ", command(vi, Project.WebVideoType.WEBM, true));
            vi.bFlip = false;
            Assert.Contains("-vf yadif=1:-1:1,hflip ", command(vi, Project.WebVideoType.WEBM, true));
        }

        static int percentFor(VideoItem vi, string line)
        {
            FFMpeg ffmpeg = new FFMpeg("ffmpeg", vi);
            int percent = -1;
            ffmpeg.PercentCompleted += (s, e) => percent = e.Value;
            // DataReceivedEventArgs has only a non-public constructor, so it is created by
            // reflection with the output line as its data.
            DataReceivedEventArgs args = (DataReceivedEventArgs)Activator.CreateInstance(typeof(DataReceivedEventArgs), BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { line }, null);
            // The private output handler is called directly, so no ffmpeg process runs; percent
            // stays -1 when no event fires.
            TestHelpers.Call(ffmpeg, "FFMpegInstance_OutputDataReceived", null, args);
            return percent;
        }

        [Fact]
        public void FFMpegProgressIsAPercentageOfTheCappedLength()
        {
            VideoItem vi = item("progress.avi");
            vi.mediaDuration = 100;
            vi.startPosition = 30;
            vi.selectDuration = 90;
            string line = "frame=  500 fps=50 q=28.0 size=    1024kB time=00:00:35.00 bitrate= 128.0kbits/s speed=2x";

            // Unregistered output: 120 s, capped at the 70 s left after the start.
            Project.isPreviewMode = false;
            // The output length is the 120-second cap cut to the 100 - 30 = 70 seconds left, so
            // time 35 gives 35 / 70 = 50 percent.
            Assert.Equal(50, percentFor(vi, line));
            Project.isPreviewMode = true;
            // Preview converts 6 seconds, so time 3 gives 3 / 6 = 50 percent.
            Assert.Equal(50, percentFor(vi, line.Replace("00:00:35.00", "00:00:03.00")));
            // A line without a time gives no progress event.
            Assert.Equal(-1, percentFor(vi, "Press [q] to stop"));
            vi.mediaDuration = 0;
            // A clip of length 0 gives no progress event.
            Assert.Equal(-1, percentFor(vi, line));

            // The end of the conversion is reported.
            FFMpeg ffmpeg = new FFMpeg("ffmpeg", vi);
            ManualResetEvent complete = new ManualResetEvent(false);
            ffmpeg.ConversionComplete += (s, e) => complete.Set();
            // A real ffmpeg run with -version ends quickly, and the completion event must fire
            // within 10 seconds.
            ffmpeg.Convert("-version");
            Assert.True(complete.WaitOne(10000));
        }

        [Fact]
        public void NumbersKeepTheirDotOnACommaCulture()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // de-DE writes decimals with a comma; every value below must still be read and written
            // with a dot.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(3723.5, TimeConversion.ConvertTimeHHMMSS("1:02:03.5"));
                VideoItem vi = item("culture.avi");
                // A private static method of VideoInfoFromMPlayer is invoked by reflection with an
                // ID_LENGTH line of player output.
                typeof(VideoInfoFromMPlayer).GetMethod("getGeneralInfoFromOutputLine", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { "ID_LENGTH=20.50", vi });
                Assert.Equal(20.5, vi.mediaDuration);
                // The duration is written into the command as 20.5, with a dot.
                Assert.Contains("-ss 0 -t 20.5 ", command(vi, Project.WebVideoType.WEBM, false));
                Project.isPreviewMode = true;
                // Preview converts 6 seconds, so time 3.5 gives 3.5 / 6 = 58.3, reported as 58.
                Assert.Equal(58, percentFor(vi, "size=    1024kB time=00:00:03.50 bitrate= 128.0kbits/s"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void CreatePreviewHTMLFillsTheThemePlaceholders()
        {
            string folder = TestHelpers.Folder;
            Project.isPreviewMode = true;
            HTML5Object html5 = new HTML5Object();
            // The theme is loaded with an empty list before the page is made.
            html5.loadPageTheme(new ListBox());
            ListBox videos = new ListBox();
            VideoItem vi = item("page.avi");
            vi.previewVideoID = "myclip";
            videos.Items.Add(vi);
            // Autoplay and loop are static settings; autoplay is turned off again once the page is
            // written.
            HTML5VideoPlayer.Properties.Settings.Default.VideoAutoPlay = true;
            HTML5VideoPlayer.Properties.Settings.Default.VideoLoop = false;

            Assert.True(html5.CreatePreviewHTML(videos, 320, 240, "TED"));
            HTML5VideoPlayer.Properties.Settings.Default.VideoAutoPlay = false;

            string html = File.ReadAllText(html5.outputHTMLFile);
            // The preview ID names the video element, its poster and, below, its thumbnail and
            // video sources; the size and class come from the call.
            Assert.Contains("<video id=\"myclip\" class=\"TED\" width=\"320\" height=\"240\" poster=\"poster/myclip.jpg\"", html);
            Assert.Contains("autoplay=\"autoplay\"", html);
            // With loop off no loop attribute is written at all.
            Assert.DoesNotContain("loop=", html);
            Assert.Contains("src=\"thumbnail/myclip.jpg\"", html);
            Assert.Contains("src=\"videos/myclip.ogv\"", html);
            Assert.Contains("trimmed to 6 seconds", html);
            string css = File.ReadAllText(Project.previewFolder + "\\html5video.css");
            // The container is the video size plus 20 by 60, so 320x240 gives 340x300, and
            // margin-left is minus half of 340.
            Assert.Contains("width: 340px; height: 300px;", css);
            Assert.Contains("margin-left: -170px;", css);
            Assert.Contains("width: 320px; height: 240px;", css);
            // The theme's skin stylesheet is copied into the preview folder.
            Assert.True(File.Exists(Project.previewFolder + "\\skin\\skin.css"));
        }

        [Fact]
        public void RequestParserWalksEveryState()
        {
            HTTPRequestStruct rq;
            RState state;
            // A full POST with a query string, two headers and a 4-byte body.
            byte[] request = Encoding.ASCII.GetBytes("POST /a%20b.html?x=1&y=two HTTP/1.1\r\nContent-Length: 4\r\nX-Key: some value\r\n\r\nbody");

            Assert.True(HttpServer.ParseRequest(request, out rq, out state));
            Assert.Equal(RState.OK, state);
            Assert.Equal("POST", rq.Method);
            // The URL is percent-decoded and the query is split off into Args.
            Assert.Equal("/a b.html", rq.URL);
            Assert.Equal("HTTP/1.1", rq.Version);
            Assert.Equal("1", rq.Args["x"]);
            Assert.Equal("two", rq.Args["y"]);
            Assert.Equal("some value", rq.Headers["X-Key"]);
            Assert.Equal("body", Encoding.ASCII.GetString(rq.BodyData));

            // Not all in yet: the body, then the headers.
            Assert.True(HttpServer.ParseRequest(Encoding.ASCII.GetBytes("POST /a HTTP/1.1\r\nContent-Length: 4\r\n\r\nbo"), out rq, out state));
            // Only 2 of the 4 body bytes arrived, so parsing succeeds but stops in BODY.
            Assert.Equal(RState.BODY, state);
            Assert.True(HttpServer.ParseRequest(Encoding.ASCII.GetBytes("GET /a HTTP/1.1\r\nHost: x"), out rq, out state));
            // An unterminated header line stops in HEADERVALUE, still counted as success.
            Assert.Equal(RState.HEADERVALUE, state);

            // A request line without a version fails.
            Assert.False(HttpServer.ParseRequest(Encoding.ASCII.GetBytes("GET /a\r\n\r\n"), out rq, out state));
            // A URL without a leading slash fails.
            Assert.False(HttpServer.ParseRequest(Encoding.ASCII.GetBytes("GET a HTTP/1.1\r\n\r\n"), out rq, out state));
            // An unknown extension falls back to application/octet-stream, and the extension's
            // case is ignored.
            Assert.Equal("application/octet-stream", HttpServer.ContentType(".exe"));
            Assert.Equal("video/ogg", HttpServer.ContentType(".OGV"));
        }
    }
}
