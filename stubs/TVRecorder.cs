// Stand-in for the outside TV recorder's library: the recordings the recorder has made. Its folder
// is the one the environment variable MEDIASURFING2_TVRECORDER names; there recordings.xml lists
// them, one element each (a relative path is taken from that folder; times in ISO 8601;
// broadcasting-type is TerrestrialDigital, BSDigital, CSDigital, TerrestrialAnalog, External1 or
// External2; genre-main and genre-sub are the ARIB genre codes):
//   <recordings>
//     <recording path="news.mpg" title="ニュース7" start="2008-04-01T19:00:00" end="2008-04-01T19:30:00"
//                station="NHK総合" channel="1" broadcasting-type="TerrestrialAnalog"
//                genre-main="0" genre-sub="0" watched="true" />
//   </recordings>
// With no variable or no list the library has no recordings.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Com.Pelvitia.PC.MediaSurfing.Collaborators.TVRecorder
{
    public class Recording
    {
        public string Path { get; set; }
        public string Title { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string StationName { get; set; }
        public int ChannelNumber { get; set; }
        public string BroadcastingType { get; set; }
        public short GenreMainCode { get; set; }
        public short GenreSubCode { get; set; }
        public bool Watched { get; set; }
    }

    public static class RecordingLibrary
    {
        public const string FolderVariable = "MEDIASURFING2_TVRECORDER";

        public static List<Recording> Load()
        {
            List<Recording> recordings = new List<Recording>();
            string folder = Environment.GetEnvironmentVariable(FolderVariable);
            if (string.IsNullOrEmpty(folder) || !File.Exists(System.IO.Path.Combine(folder, "recordings.xml")))
            {
                return recordings;
            }
            XmlDocument document = new XmlDocument();
            document.Load(System.IO.Path.Combine(folder, "recordings.xml"));
            foreach (XmlElement element in document.DocumentElement.GetElementsByTagName("recording"))
            {
                Recording recording = new Recording();
                recording.Path = System.IO.Path.Combine(folder, element.GetAttribute("path"));
                recording.Title = element.GetAttribute("title");
                recording.Start = DateTime.Parse(element.GetAttribute("start"), CultureInfo.InvariantCulture);
                recording.End = DateTime.Parse(element.GetAttribute("end"), CultureInfo.InvariantCulture);
                recording.StationName = element.GetAttribute("station");
                recording.ChannelNumber = int.Parse(element.GetAttribute("channel"), CultureInfo.InvariantCulture);
                recording.BroadcastingType = element.GetAttribute("broadcasting-type");
                recording.GenreMainCode = short.Parse(element.GetAttribute("genre-main"), CultureInfo.InvariantCulture);
                recording.GenreSubCode = short.Parse(element.GetAttribute("genre-sub"), CultureInfo.InvariantCulture);
                recording.Watched = element.GetAttribute("watched") == "true";
                recordings.Add(recording);
            }
            return recordings;
        }
    }
}
