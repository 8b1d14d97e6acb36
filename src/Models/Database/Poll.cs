using System;

namespace LANRENEX.Models.Database
{
    /// <summary>
    /// A poll or quiz of up to five answers. PollId and Id1 to Id5 are the poll's and the answers'
    /// ids at PromoNet, where the votes are counted.
    /// </summary>
    public class Poll
    {
        public int Id { get; set; }

        public string Question { get; set; }

        public string QuestionFrench { get; set; }

        public string Answer1 { get; set; }

        public string Answer1French { get; set; }

        public string Answer2 { get; set; }

        public string Answer2French { get; set; }

        public string Answer3 { get; set; }

        public string Answer3French { get; set; }

        public string Answer4 { get; set; }

        public string Answer4French { get; set; }

        public string Answer5 { get; set; }

        public string Answer5French { get; set; }

        public int Id1 { get; set; }

        public int? Id2 { get; set; }

        public int? Id3 { get; set; }

        public int? Id4 { get; set; }

        public int? Id5 { get; set; }

        public int PollId { get; set; }

        public int? CorrectAnswerId { get; set; }

        public string CorrectText { get; set; }

        public string IncorrectText { get; set; }

        public string CorrectTextFrench { get; set; }

        public string IncorrectTextFrench { get; set; }

        public DateTime StartDate { get; set; }
    }
}
