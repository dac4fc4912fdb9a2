/*
 * Names the six attributes an employee can have.
 */
namespace Seltalia.Crazytv.GameState
{
    public enum EmployeeAttribute
    {
        Creativity,
        Intellect,
        Ego,
        Charisma,
        Humor,
        Respectability
    }
}
