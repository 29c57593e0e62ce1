/*
 * Plain data holder for question text, a radio id and an existing answer value.
 */
namespace TorbeLia.Components
{
    public class SingleBoolMockModel
    {
        public string QuestionText { get; set; }
        public int RadioId { get; set; }
        public int ExistingAnswerValue { get; set; }
    }
}
