/*
 * Holds a poll's question and up to five answers, each with English and French text and its own
 * answer id, plus quiz feedback texts, for the admin form. Only the question, the first answer and
 * PollId are marked required, so answers two to five may stay empty, and Id2 to Id5 are nullable
 * to match. The Poll constructor copies every field, and the empty one serves model binding.
 */
using LANRENEX.Models.Database;
using System;
using System.ComponentModel.DataAnnotations;

namespace LANRENEX.Models
{
    public class PollViewModel
    {
        public int Id { get; set; }

        [Required]
        public string Question { get; set; }

        public string QuestionFrench { get; set; }

        [Required]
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

        /// <summary>
        /// Non-nullable, unlike Id2 to Id5, so the first answer's id always holds a number.
        /// </summary>
        public int Id1 { get; set; }

        public int? Id2 { get; set; }

        public int? Id3 { get; set; }

        public int? Id4 { get; set; }

        public int? Id5 { get; set; }

        /// <summary>
        /// Values outside 1 to 1000 fail validation with the message "Digits only"; for example 0
        /// and 1001 are rejected, while 1 and 1000 pass.
        /// </summary>
        [Required]
        [Range(1, 1000, ErrorMessage = "Digits only")]
        [Display(Name = "PromoNet Poll Id")]
        public int PollId { get; set; }

        /// <summary>
        /// Nullable, so a poll with no correct answer set leaves it null.
        /// </summary>
        [Display(Name = "Correct Answer Id for quiz")]
        public int? CorrectAnswerId { get; set; }
        public string CorrectText { get; set; }
        public string IncorrectText { get; set; }
        public string CorrectTextFrench { get; set; }
        public string IncorrectTextFrench { get; set; }
        public DateTime StartDate { get; set; }

        public PollViewModel(Poll model)
        {
            Id = model.Id;
            Question = model.Question;
            QuestionFrench = model.QuestionFrench;
            Answer1 = model.Answer1;
            Answer1French = model.Answer1French;
            Id1 = model.Id1;
            Answer2 = model.Answer2;
            Answer2French = model.Answer2French;
            Id2 = model.Id2;
            Answer3 = model.Answer3;
            Answer3French = model.Answer3French;
            Id3 = model.Id3;
            Answer4 = model.Answer4;
            Answer4French = model.Answer4French;
            Id4 = model.Id4;
            Answer5 = model.Answer5;
            Answer5French = model.Answer5French;
            Id5 = model.Id5;
            StartDate = model.StartDate;
            PollId = model.PollId;
            CorrectAnswerId = model.CorrectAnswerId;
            CorrectText = model.CorrectText;
            CorrectTextFrench = model.CorrectTextFrench;
            IncorrectText = model.IncorrectText;
            IncorrectTextFrench = model.IncorrectTextFrench;
        }

        public PollViewModel()
        {
        }
    }
}
