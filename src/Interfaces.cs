/*
 * Contracts with no implementation here: a container that lists, extracts and thumbnails files; a
 * text control that takes plain or RTF text grouped under keywords; and a background task that is
 * started or cancelled and reports through events.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace CalriTia
{
    public interface IDocumentContainer
    {
        List<string> GetFileList();
        /// <summary>
        /// The prefix parameter defaults to an empty string, so callers may leave it out.
        /// </summary>
        string GetExtractedFile(string filename, string prefix = "");
        Image CreateThumbnailFromFile(string filename, Size size);
    }

    public interface IProgressTextControl
    {
        /// <summary>
        /// Notes are tied to a keyword, the same key that GetTextByKey, UpdateText and Replace
        /// take.
        /// </summary>
        void AddNotes(string keyword, string note, bool isRtf, bool allowDuplicated = true);
        void AppendText(string text, string title = "", bool isRtf = false);
        int FindText(string find, int start = 0);
        string GetTextByKey(string keyword, bool includeKeyword, bool getRtf = false);
        void LoadRtf(string rtf);
        void DisposeControl();
        void InsertTextAsRtf(string text, Font font = null);
        void MoveCaret(int position);
        void Replace(string find, string text, string keyword, bool isRtf);
        void UpdateText(string keyword, string text, bool isRtf);
        void Select(int start, int length);
        Font Font {get; set;}
        string Text { get; }
        string Rtf { get; set; }
        string SelectedRtf { get; }
        string SelectedText { get; set; }
        Font SelectionFont { get; }
        int SelectionStart { get; }
        int SelectionLength { get; }
        
    }

    public interface IAsyncTask
    {
        void Start();
        void Cancel();
        event EventHandler<ProgressEventArgs> OnProgressReport;
        event EventHandler OnCompleted;
        event EventHandler OnCanceled;
        event EventHandler OnAllowCancelChanged;
        /// <summary>
        /// OnAllowCancelChanged is the event declared for changes to this flag.
        /// </summary>
        bool AllowCancel { get; }
    }
}
