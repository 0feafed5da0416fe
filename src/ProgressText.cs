/*
 * Holds progress-note section headings, each wrapped in newlines so it starts its own line, and
 * exposes most of them as a keyword list.
 */
using System.Collections.Generic;

namespace CalriTia
{
    public static class ProgressText
    {
        public const string NewLine = "\n";
        public const string Entry = "\nEntry appended:\n";
        public const string ReasonNote = "\nReason for visit:\n";
        public const string ProcedureNote = "\nProcedure:\n";
        public const string ManagementNote = "\nManagement:\n";
        public const string MedicareNote = "\nMedicare:\n";
        public const string ReviewNote = "\nReview:\n";
        public const string MedicationReview = "\nMedication Review:\n";
        public const string ActionNote = "\nActions:\n";
        public const string ExaminationNote = "\nExamination:\n";
        public const string HistoryNote = "\nHistory:\n";
        public const string AcupunctureNote = "\nAcupuncture:\n";
        public const string GeneralNote = "\nGeneral info:\n";
        public const string Findings = "\nFindings:\n";
        public const string Summarys = "\nSummary:\n";
        public const string Medications = "\nMedications:\n";
        public const string Allergies = "\nAllergies:\n";

        /// <summary>
        /// Contains every heading except NewLine and Entry, in an order that differs from the
        /// declarations. The property returns this one shared List, so a change made by any caller
        /// is seen by all.
        /// </summary>
        private static List<string> _keywords = new List<string> { GeneralNote, HistoryNote, ExaminationNote, ReasonNote, 
            AcupunctureNote, MedicationReview, ActionNote, ProcedureNote, ManagementNote, MedicareNote, ReviewNote,
            Findings, Summarys, Medications, Allergies};
        public static List<string> Keywords { get { return _keywords; } }
    }
}
