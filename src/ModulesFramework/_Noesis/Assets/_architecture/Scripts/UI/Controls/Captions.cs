/*
 * Parses WebVTT-style subtitle text from a stream into a caption timeline and tracks which caption
 * belongs to a playback time. LoadSrtFromMemory splits the text into blocks separated by blank
 * lines and reads a timecode line and text lines from each block. It then turns the cues into
 * CaptionTrack entries, adding empty entries for gaps. The constructor requires the timeline to
 * start at 0 and rise strictly. Seek moves a cursor along the timeline, and Current returns the
 * entry at that cursor. All internal times are milliseconds; the double overloads take seconds.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace NoesisExtensions.Controls
{
  /// <summary>
  /// One step of the timeline, lasting from FromTime until the next track's FromTime; the loader
  /// leaves Content null for blank stretches.
  /// </summary>
  public class CaptionTrack
  {
    public long FromTime { get; set; }
    public string Content { get; set; }
  }
  
  public class Captions
  {
    /// <summary>
    /// One parsed cue in milliseconds; StartTime and EndTime both 0 means no timecode line has been
    /// read yet.
    /// </summary>
    public class SubtitleItem
    {
      public int StartTime { get; set; }
      public int EndTime { get; set; }
      public List<string> Lines { get; set; }

      public SubtitleItem()
      {
        Lines = new List<string>();
      }
    }

    /// <summary>
    /// Arrow spellings accepted between the start and end timecode of a cue line.
    /// </summary>
    private static readonly string[] _delimiters = { "-->", "- >", "->" };

    /// <summary>
    /// Cursor into _captionTrack that Seek moves and Current reads.
    /// </summary>
    private int _currentTrackIndex;
    private List<CaptionTrack> _captionTrack;

    public CaptionTrack Current => _captionTrack[_currentTrackIndex];

    public Captions(List<CaptionTrack> captionTrack)
    {
      // The first track must start at 0 so that Seek always finds a track for any non-negative
      // time.
      if (captionTrack[0].FromTime != 0)
      {
        throw new ArgumentException();
      }

      // FromTime must rise strictly; equal or falling neighbours make the search in Seek
      // ambiguous, so they throw.
      for (int i = 1; i < captionTrack.Count; i++)
      {
        if (captionTrack[i].FromTime <= captionTrack[i - 1].FromTime)
        {
          throw new ArgumentException();
        }
      }

      _captionTrack = captionTrack;
      _currentTrackIndex = 0;
    }

    /// <summary>
    /// Tests whether time falls inside the current track: the last track is open-ended, and any
    /// other track ends just before the next track's FromTime. With FromTimes [0, 1000] and the
    /// cursor at 1, time 900 gives false.
    /// </summary>
    public bool CurrentTrackContainsTime(long time)
    {
      if(_currentTrackIndex == (_captionTrack.Count - 1) && _captionTrack[_currentTrackIndex].FromTime <= time) 
      {
        return true;
      }
      else if(_currentTrackIndex == (_captionTrack.Count - 1) && _captionTrack[_currentTrackIndex].FromTime > time)
      {
        return false;
      } 
      else if(_captionTrack[_currentTrackIndex].FromTime <= time && _captionTrack[_currentTrackIndex + 1].FromTime > time)
      {
        return true;
      }
      
      return false;
    }

    public bool CurrentTrackContainsTimeInSeconds(double time)
    {
      return CurrentTrackContainsTime(timeInSecondsToMiliseconds(time));
    }

    /// <summary>
    /// Leaves the cursor alone if it already covers time, otherwise scans backward or forward from
    /// it. With FromTimes [0, 1000, 4000, 4500] and the cursor at 0, Seek(4200) stops at index 2,
    /// and Seek(5000) reaches the last index.
    /// </summary>
    public void Seek(long time)
    {
      if(CurrentTrackContainsTime(time))
      {
        return;
      }
      
      if(time < _captionTrack[_currentTrackIndex].FromTime)
      {
        // Takes the nearest earlier track whose FromTime is not past time; track 0 starts at 0, so
        // non-negative times always match.
        for(int i = _currentTrackIndex - 1; i >= 0; i--)
        {
          if(_captionTrack[i].FromTime <= time)
          {
            _currentTrackIndex = i;
            return;
          }
        }
      } 
      else if(time >= _captionTrack[_currentTrackIndex].FromTime)
      {
        for(int i = _currentTrackIndex; i < _captionTrack.Count - 1; i++)
        {
          if(_captionTrack[i + 1].FromTime > time)
          {
            _currentTrackIndex = i;
            return;
          } 
          else if((i == _captionTrack.Count - 2))
          {
            _currentTrackIndex = _captionTrack.Count - 1;
            return;
          }
        } 
      }
    }

    public void Seek(double time)
    {
      Seek(timeInSecondsToMiliseconds(time));
    }

    /// <summary>
    /// Truncates toward zero: 2.5999 seconds becomes 2599 ms.
    /// </summary>
    private long timeInSecondsToMiliseconds(double time)
    {
      return (long)(time * 1000);
    }

    /// <summary>
    /// Builds a Captions instance from the whole stream. It throws FormatException if no blocks are
    /// found and ArgumentException if no block yields both a timecode and text.
    /// </summary>
    public static Captions LoadSrtFromMemory(Stream vttStream)
    {
      if(!vttStream.CanRead || !vttStream.CanSeek)
      {
        throw new ArgumentException($"Stream must be seekable and readable in a subtitles parser. Operation interrupted; isSeekable: {vttStream.CanSeek} - isReadable: {vttStream.CanRead}");
      }

      // Rewinds the stream so parsing starts at the beginning even if the stream was already read;
      // this is why seeking is required.
      vttStream.Position = 0;

      // The true argument lets StreamReader pick the encoding from a byte order mark.
      var stream = new StreamReader(vttStream, true);

      var subtitles = new List<SubtitleItem>();

      var subTitleParts = GetVttSubTitleParts(stream).ToList();

      if (subTitleParts.Any())
      {
        foreach (var subTitlePart in subTitleParts)
        {
          // Blocks were built with AppendLine, so splitting on Environment.NewLine recovers their
          // lines.
          var lines = subTitlePart
            .Split(new[] { Environment.NewLine }, StringSplitOptions.None)
            .Select(s => s.Trim())
            .Where(l => !string.IsNullOrEmpty(l))
            .ToList();

          var subtitle = new SubtitleItem();
          foreach (var line in lines)
          {
            // Lines before the first timecode line, such as cue identifiers, are skipped; every
            // later line counts as caption text.
            if (subtitle.StartTime == 0 && subtitle.EndTime == 0)
            {
              int startTc, endTc;
              if (TryParseTimecodeLine(line, out startTc, out endTc))
              {
                subtitle.StartTime = startTc;
                subtitle.EndTime = endTc;
              }
              continue;
            }

            subtitle.Lines.Add(line);
          }

          // Drops blocks with no timecode or no text, such as a file header block.
          if (subtitle.StartTime == 0 && subtitle.EndTime == 0)
          {
            continue;
          }

          if (!subtitle.Lines.Any())
          {
            continue;
          }

          subtitles.Add(subtitle);
        }

        if (subtitles.Any())
        {
          var captions = new List<CaptionTrack>();

          // Adds a blank first track because the constructor demands a track at time 0.
          if (subtitles[0].StartTime > 0)
          {
            captions.Add(new CaptionTrack { FromTime = 0 });
          }

          // Cues 1000–3000 "Hi" and 5000–6000 "Bye" give tracks at 0 (blank), 1000, 3000 (blank),
          // 5000 and 6000 (blank). A cue that ends exactly where the next starts gets no blank
          // track.
          for(int i = 0; i < subtitles.Count - 1; i++)
          {
            SubtitleItem subtitle = subtitles[i];

            captions.Add(new CaptionTrack { Content = string.Join("\n", subtitle.Lines.ToArray()), FromTime = subtitle.StartTime });

            if(subtitle.EndTime < subtitles[i + 1].StartTime)
            {
              captions.Add(new CaptionTrack { FromTime = subtitle.EndTime });
            }
          }

          var lastSubtitle = subtitles[subtitles.Count - 1];
          captions.Add(new CaptionTrack { Content = string.Join("\n", lastSubtitle.Lines.ToArray()), FromTime = lastSubtitle.StartTime });
          // A blank track after the last cue clears the caption once that cue ends.
          captions.Add(new CaptionTrack { FromTime = lastSubtitle.EndTime });

          return new Captions(captions);
        }
        else
        {
          throw new ArgumentException("Stream is not in a valid VTT format");
        }
      }
      else
      {
        throw new FormatException("Parsing as VTT returned no VTT part.");
      }
    }

    /// <summary>
    /// Yields the text between blank lines as separate blocks, trimming trailing whitespace and
    /// skipping empty blocks.
    /// </summary>
    private static IEnumerable<string> GetVttSubTitleParts(TextReader reader)
    {
      String line;
      StringBuilder res = new StringBuilder();
      while ((line = reader.ReadLine()) != null)
      {
        if (string.IsNullOrEmpty(line.Trim()))
        {
          var sSubTitle = res.ToString().TrimEnd();
          if (!string.IsNullOrEmpty(sSubTitle))
            yield return sSubTitle;
          res = new StringBuilder();
        }
        else
        {
          res.AppendLine(line);
        }
      }
      // The final block has no trailing blank line, so it is flushed here without TrimEnd.
      if (res.Length > 0) yield return res.ToString();
    }

    private static bool TryParseTimecodeLine(string line, out int startTc, out int endTc)
    {
      // Only a line that splits into exactly two pieces counts as a timecode line. Extra text
      // after the end timecode is tolerated, because the regex picks the time out of each piece.
      string[] timestamps = line.Split(_delimiters, StringSplitOptions.None);

      if (timestamps.Length != 2)
      {
        startTc = -1;
        endTc = -1;
        return false;
      }

      startTc = ParseVttTimecode(timestamps[0]);
      endTc = ParseVttTimecode(timestamps[1]);
      return true;
    }

    /// <summary>
    /// Accepts h:m:s.f or m:s.f with a comma or a dot; "01:02,500" becomes "00:01:02.500", which is
    /// 62500 ms. It returns -1 when nothing matches or parsing fails.
    /// </summary>
    private static int ParseVttTimecode(string s)
    {
      string sTimecode = string.Empty;
      Match match = Regex.Match(s, @"[0-9]+:[0-9]+:[0-9]+[,\.][0-9]+");
      if (match.Success)
      {
        sTimecode = match.Value;
      }
      else
      {
        match = Regex.Match(s, @"[0-9]+:[0-9]+[,\.][0-9]+");
        if (match.Success)
        {
          sTimecode = "00:" + match.Value;
        }
      }

      if (!string.IsNullOrEmpty(sTimecode))
      {
        sTimecode = sTimecode.Replace(',', '.');

        TimeSpan parsedTimeSpan;
        if (TimeSpan.TryParse(sTimecode, out parsedTimeSpan))
          return (int)parsedTimeSpan.TotalMilliseconds;
      }

      return -1;
    }
  }
}
