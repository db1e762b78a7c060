/*
 * Quest view model exposing rank, reward, texts, trait and id, with per-knight risk.
 */
using controller;

namespace model {
    public interface IQuest : IViewModel
    {
        int Rank { get; }
        int Reward { get; }
        string Name { get; }
        string Desc { get; }
        ITrait Trait { get; }
        int Id { get; }
        /// <summary>
        /// Risk is computed per knight, so the same quest can score differently for each knight.
        /// </summary>
        float GetRisk(IKnight knight);
    }   
}
