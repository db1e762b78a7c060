/*
 * Builds random quest titles and descriptions from fill-in templates and a tagged word list. The
 * constructor fills a WordPicker with words, each filed under a word type and some attribute bit
 * flags. It then registers QuestBuilder templates keyed by trait name and rank. Generate picks one
 * builder for a trait and rank, and its Execute draws one word per declared parameter, picks a
 * verb, replaces the verb placeholders and formats the numbered placeholders with the drawn words.
 * Concordance groups let several parameters of one template share one randomly drawn bit, so a
 * name and its pronouns are drawn with the same gender bit, and one IRandom serves every draw.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using model;
using UnityEngine;

namespace controller
{
    /// <summary>
    /// Holds the word list and the template registry. Both are filled once by the constructor.
    /// After that, Generate only reads them, except that asking for an unregistered trait name or
    /// rank adds an empty entry for it.
    /// </summary>
    public class QuestGenerator
    {
        /// <summary>
        /// Word types form the first key level of the WordPicker. A Param call names one of these,
        /// so its word comes only from words registered under the same type. The values only have
        /// to differ from each other.
        /// </summary>
        private const uint PERSON = 0x1;
        private const uint TITLE = 0x2;
        private const uint JOB = 0x3;
        private const uint PLACE = 0x4;
        private const uint ANIMAL = 0x5;
        private const uint CREATURE = 0x6;
        private const uint ARTIFACT = 0x7;
        private const uint WEAPON = 0x8;

        /// <summary>
        /// Word types for pronouns and forms of address, kept apart from the noun types above.
        /// These words carry only a MALE or FEMALE bit, so templates draw them through a
        /// concordance group that supplies that bit.
        /// </summary>
        private const uint PERSONAL_SUBJECT_PRONOUN = 0x3E8;
        private const uint PERSONAL_OBJECT_PRONOUN = 0x3E9;
        private const uint POSSESSIVE_PRONOUN = 0x3EA;
        private const uint PEOPLE_TITLE = 0x3EB;

        /// <summary>
        /// Each attribute flag is a distinct single bit, so several can be OR-ed into one mask.
        /// WordPicker files a word under every OR-combination of its attributes, so a filter such
        /// as MALE | POOR selects words whose attributes include every bit of the mask. MALE and
        /// FEMALE equal the values 1 and 2 passed to the ConcordanceGroup calls below.
        /// </summary>
        private const uint MALE = 0x1;
        private const uint FEMALE = 0x2;
        private const uint GOOD = 0x4;
        private const uint BAD = 0x8;
        private const uint RICH = 0x10;
        private const uint POOR = 0x20;
        private const uint FLYING = 0x40;
        private const uint UNHOLY = 0x80;
        private const uint PET = 0x100;
        private const uint WILD = 0x200;
        private const uint NOBLE = 0x400;
        /// <summary>
        /// Names registered with only this bit land under keys 0 and CREATURENAME. A PERSON
        /// parameter filtered by MALE, FEMALE, GOOD, POOR and the like therefore never draws them,
        /// while an unfiltered PERSON parameter can.
        /// </summary>
        private const uint CREATURENAME = 0x800;
        private const uint POWERFUL = 0x1000;
        private const uint NIMBLE = 0x2000;
        private const uint SMART = 0x4000;
        private const uint STRONG = 0x8000;
        private const uint HOT = 0x10000;
        private const uint COLD = 0x20000;
        private const uint WET = 0x40000;
        private const uint HOLY = 0x80000;
        private const uint MAGICAL = 0x100000;
        private const uint UNDEAD = 0x200000;
        private const uint BASHING = 0x400000;
        private const uint PIERCING = 0x800000;
        private const uint SLASHING = 0x1000000;
        private const uint RANGED = 0x2000000;
        private const uint POLEARM = 0x4000000;
        private const uint TOWER = 0x8000000;
        private const uint HORDE = 0x10000000;
        private const uint __22 = 0x20000000;
        private const uint __23 = 0x40000000;
        private const uint __24 = 0x80000000;

        /// <summary>
        /// Maps trait name to rank to the builders eligible for that pair. Because the key is
        /// trait.Name, two Trait instances with the same name share one list. Missing levels are
        /// created on demand by GetQuestBuilderList.
        /// </summary>
        private IDictionary<string, IDictionary<int, IList<QuestBuilder>>> m_questBuilders;
        /// <summary>
        /// Word list shared by every QuestBuilder. Words are drawn from it only when a quest is
        /// executed, never when a template is registered.
        /// </summary>
        private WordPicker m_wordPicker;
        /// <summary>
        /// The one random source used here, inside the WordPicker and by every builder. Each
        /// Generate call takes values from it in a fixed order: template index, then one per
        /// concordance group, then one per word found, then the verb.
        /// </summary>
        private IRandom m_random;
        /// <summary>
        /// Read only during Setup, to get the Dex, Int and Str traits whose names key the registry.
        /// </summary>
        private TraitController m_traitController;

        /// <summary>
        /// Stores the dependencies and hands the same IRandom to the WordPicker, so word draws and
        /// template draws share one sequence.
        /// </summary>
        public QuestGenerator(IRandom random, TraitController traitController)
        {
            this.m_random = random;
            this.m_traitController = traitController;
            this.m_wordPicker = new WordPicker(m_random);
            this.m_questBuilders = new Dictionary<string, IDictionary<int, IList<QuestBuilder>>>();
            // Setup must come after the assignments above, because it uses m_wordPicker,
            // m_questBuilders and m_traitController.
            this.Setup();
        }

        /// <summary>
        /// Fills the word list first and then registers templates. Templates only record parameter
        /// types and filters, so a filter that no word can satisfy goes unnoticed here. It shows up
        /// later as an empty string in the formatted text. Each Register call with n attributes
        /// adds the word to 2^n lists; three attributes put a word in eight lists.
        /// </summary>
        private void Setup()
        {
            // Names carry gender, alignment and wealth bits. For example, Charlie is filed under
            // all 16 OR-combinations of MALE, GOOD, RICH and NOBLE, including key 0. So it can
            // fill Param(PERSON), Param(PERSON, MALE | GOOD | RICH) or Param(PERSON, NOBLE).
            m_wordPicker.Register(PERSON, "Charlie", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "James", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "William", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "George", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Henry", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Arthur", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Tommy", MALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Leoric", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Alfie", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Lucas", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Hugo", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Brody", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Evan", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Luca", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Ben", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Finn", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Cameron", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Gabriel", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Nicholas", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Seth", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Muhammad", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Benjamin", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Lewis", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Tyler", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Jamie", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Bobby", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Tom", MALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Oliver", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Jack", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Jacob", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Ethan", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Noah", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Leo", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Max", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Daniel", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Isaac", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Samuel", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Joseph", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Jake", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Zachary", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Aidan", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Luke", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Elliott", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Toby", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Reuben", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Elijah", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Alex", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Blake", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Rhys", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "David", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Jude", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Aaron", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Harley", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Jason", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Hayden", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Tristan", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Josh", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Jasper", MALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Harry", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Oscar", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Thomas", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Joshua", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Nathan", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Jayden", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Caleb", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Callum", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Harrison", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Alexander", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Freddie", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Sam", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Rowan", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Rory", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Teddy", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Finley", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Archie", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Logan", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Theo", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Connor", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Jackson", MALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Dylan", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Matthew", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Sebastian", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Edward", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Mason", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Riley", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Ryan", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Harvey", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Felix", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Jenson", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Owen", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Stanley", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Nathaniel", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Frankie", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Patrick", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Adam", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Liam", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Michael", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Ollie", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Zac", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Dexter", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Austin", MALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Elizabeth", FEMALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Olivia", FEMALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Victoria", FEMALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Isabella", FEMALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Gabriella", FEMALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Jasmine", FEMALE, GOOD, RICH, NOBLE);
            m_wordPicker.Register(PERSON, "Isabelle", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Emily", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Alice", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Scarlett", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Emma", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Phoebe", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Sienna", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Zoe", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Rose", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Bella", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Katie", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Robin", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Lara", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Sarah", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Martha", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Violet", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Clara", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Eve", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Iris", FEMALE, GOOD, RICH);
            m_wordPicker.Register(PERSON, "Amelia", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Isla", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Ella", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Grace", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Layla", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Ruby", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Holly", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Annabelle", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Daisy", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Eva", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Ellie", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Amelie", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Anna", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Maisie", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Amy", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Imogen", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Abigail", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Summer", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Thea", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Aria", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Mila", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Madison", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Ivy", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Maria", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Sadie", FEMALE, GOOD, POOR);
            m_wordPicker.Register(PERSON, "Sophia", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Lucy", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Charlotte", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Molly", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Freya", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Eliza", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Florence", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Amber", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Megan", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Eloise", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Chloe", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Jessica", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Rebecca", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Naomi", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Lauren", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Georgia", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Zara", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Leah", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Alexandra", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Kayla", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Seren", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Rachel", FEMALE, BAD, RICH);
            m_wordPicker.Register(PERSON, "Lily", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Evie", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Mia", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Hannah", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Erin", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Maya", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Elsie", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Darcy", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Francesca", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Eleanor", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Maryam", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Orla", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Elena", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Lottie", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Lexi", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Rosie", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Harriet", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Caitlin", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Millie", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Matilda", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Sophie", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Lola", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Evelyn", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Esme", FEMALE, BAD, POOR);
            m_wordPicker.Register(PERSON, "Bethany", FEMALE, BAD, POOR);
            // Creature names carry only CREATURENAME. They are reached through Param(PERSON,
            // CREATURENAME) or through an unfiltered PERSON parameter.
            m_wordPicker.Register(PERSON, "Lezard", CREATURENAME);
            m_wordPicker.Register(PERSON, "Bloodgrudge", CREATURENAME);
            m_wordPicker.Register(PERSON, "Rumasan", CREATURENAME);
            m_wordPicker.Register(PERSON, "Izzard", CREATURENAME);
            m_wordPicker.Register(PERSON, "Bo", CREATURENAME);
            m_wordPicker.Register(PERSON, "Tim", CREATURENAME);
            m_wordPicker.Register(PERSON, "Earthrend", CREATURENAME);
            m_wordPicker.Register(PERSON, "Ukk", CREATURENAME);
            m_wordPicker.Register(PERSON, "Frosthand", CREATURENAME);
            m_wordPicker.Register(PERSON, "Infernus", CREATURENAME);
            m_wordPicker.Register(PERSON, "Grimfinger", CREATURENAME);
            m_wordPicker.Register(PERSON, "Ironeye", CREATURENAME);
            m_wordPicker.Register(PERSON, "Irk", CREATURENAME);
            m_wordPicker.Register(PERSON, "Szighul", CREATURENAME);
            m_wordPicker.Register(PERSON, "Jorgen", CREATURENAME);
            // Title gender bits combine with concordance bits so that a title and the name after
            // it share a gender. For example, group value FEMALE with filter RICH selects from
            // Queen, Duchess, Baroness, Marquioness, Princess, Countess and Lady.
            m_wordPicker.Register(TITLE, "King", MALE, RICH, POWERFUL, NOBLE);
            m_wordPicker.Register(TITLE, "Queen", FEMALE, RICH, POWERFUL, NOBLE);
            m_wordPicker.Register(TITLE, "Duchess", FEMALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Duke", MALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Baron", MALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Baroness", FEMALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Marquiss", MALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Marquioness", FEMALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Prince", MALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Princess", FEMALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Count", MALE, RICH, NOBLE);
            m_wordPicker.Register(TITLE, "Countess", FEMALE, RICH, NOBLE);
            // Holy titles carry HOLY and a gender bit. Bishop and Archbishop also carry RICH, so
            // they can fill Param(TITLE, RICH) parameters too.
            m_wordPicker.Register(TITLE, "Priest", MALE, HOLY);
            m_wordPicker.Register(TITLE, "Priestess", FEMALE, HOLY);
            m_wordPicker.Register(TITLE, "Lord", MALE, RICH);
            m_wordPicker.Register(TITLE, "Lady", FEMALE, RICH);
            m_wordPicker.Register(TITLE, "Bishop", MALE, RICH, HOLY);
            m_wordPicker.Register(TITLE, "Archbishop", MALE, RICH, POWERFUL, HOLY);
            m_wordPicker.Register(TITLE, "Friar", MALE, HOLY);
            m_wordPicker.Register(TITLE, "Vicar", MALE, HOLY);
            m_wordPicker.Register(TITLE, "Father", MALE, HOLY);
            m_wordPicker.Register(TITLE, "Mother", FEMALE, HOLY);
            // Jobs carry no gender bit, so OR-ing MALE or FEMALE into a JOB filter would find no
            // list and yield an empty string. The JOB parameters in the templates below use no
            // concordance group.
            m_wordPicker.Register(JOB, "cook", POOR);
            m_wordPicker.Register(JOB, "carpenter", POOR);
            m_wordPicker.Register(JOB, "butcher", POOR);
            m_wordPicker.Register(JOB, "merchant", POOR);
            m_wordPicker.Register(JOB, "leatherworker", POOR);
            m_wordPicker.Register(JOB, "blacksmith", POOR);
            m_wordPicker.Register(JOB, "mayor", RICH);
            m_wordPicker.Register(JOB, "alchemist", POOR, MAGICAL);
            m_wordPicker.Register(JOB, "druid", POOR, MAGICAL);
            m_wordPicker.Register(JOB, "bard", POOR);
            m_wordPicker.Register(JOB, "painter", POOR);
            m_wordPicker.Register(JOB, "poet", POOR);
            m_wordPicker.Register(JOB, "farmer", POOR);
            m_wordPicker.Register(JOB, "artisan", POOR);
            m_wordPicker.Register(JOB, "gardener", POOR);
            m_wordPicker.Register(JOB, "counselor", RICH, NOBLE);
            m_wordPicker.Register(JOB, "scribe", RICH);
            m_wordPicker.Register(JOB, "harlequin", POOR, NOBLE);
            m_wordPicker.Register(JOB, "medic", POOR);
            m_wordPicker.Register(JOB, "wizard", MAGICAL, SMART);
            m_wordPicker.Register(JOB, "bodyguard", STRONG);
            m_wordPicker.Register(JOB, "fortuneteller", MAGICAL);
            m_wordPicker.Register(JOB, "miner", POOR, STRONG);
            m_wordPicker.Register(JOB, "lumberjack", POOR, STRONG);
            m_wordPicker.Register(JOB, "gemcutter", RICH);
            m_wordPicker.Register(JOB, "enchanter", SMART, MAGICAL);
            m_wordPicker.Register(JOB, "scholar", POOR, SMART);
            m_wordPicker.Register(JOB, "explorer", POOR, NIMBLE);
            m_wordPicker.Register(JOB, "cartographer", POOR, SMART);
            m_wordPicker.Register(JOB, "corsair", RICH, NIMBLE);
            m_wordPicker.Register(JOB, "thief", POOR, NIMBLE, BAD);
            m_wordPicker.Register(JOB, "stonemason", POOR);
            m_wordPicker.Register(JOB, "guard", STRONG, NOBLE);
            m_wordPicker.Register(JOB, "necromancer", BAD, MAGICAL, SMART);
            m_wordPicker.Register(JOB, "blackguard", STRONG, BAD);
            m_wordPicker.Register(JOB, "warlock", MAGICAL, BAD, SMART);
            m_wordPicker.Register(JOB, "assassin", NIMBLE, BAD);
            m_wordPicker.Register(JOB, "robber", STRONG, BAD);
            m_wordPicker.Register(JOB, "pirate", NIMBLE, BAD);
            m_wordPicker.Register(JOB, "lich", POWERFUL, UNHOLY, MAGICAL, BAD);
            // Places marked TOWER serve Param(PLACE, TOWER | BAD), which draws only from places
            // that carry both bits: Dark Tower, Vertigo Tower and Tower of Anu'Rath.
            m_wordPicker.Register(PLACE, "Deep Helm's", BAD);
            m_wordPicker.Register(PLACE, "Radiant Fountain", GOOD);
            m_wordPicker.Register(PLACE, "Scourge Volcano", BAD, HOT, WILD);
            m_wordPicker.Register(PLACE, "Royal Kitchen", BAD);
            m_wordPicker.Register(PLACE, "Frozen Caves", BAD, COLD);
            m_wordPicker.Register(PLACE, "Mount Blizzard", BAD, COLD);
            m_wordPicker.Register(PLACE, "Dark Caves", BAD, WILD);
            m_wordPicker.Register(PLACE, "Mystic Woods", MAGICAL, WILD);
            m_wordPicker.Register(PLACE, "Endless Wasteland", BAD, HOT, WILD);
            m_wordPicker.Register(PLACE, "Ash Lake", MAGICAL, WET);
            m_wordPicker.Register(PLACE, "Water Temple", BAD, WET);
            m_wordPicker.Register(PLACE, "Dormor", BAD);
            m_wordPicker.Register(PLACE, "Kingdom Crypts", BAD, WILD);
            m_wordPicker.Register(PLACE, "Fetch Lands", MAGICAL, POWERFUL);
            m_wordPicker.Register(PLACE, "Island of Monkeys", BAD);
            m_wordPicker.Register(PLACE, "Giant's Tread", BAD);
            m_wordPicker.Register(PLACE, "Dark Tower", BAD, POWERFUL, TOWER);
            m_wordPicker.Register(PLACE, "Vertigo Tower", BAD, POWERFUL, TOWER);
            m_wordPicker.Register(PLACE, "Tower of Anu'Rath", BAD, POWERFUL, TOWER);
            m_wordPicker.Register(PLACE, "Goat Tower", GOOD, MAGICAL, POWERFUL, TOWER);
            m_wordPicker.Register(PLACE, "Celestia's Tower", GOOD, MAGICAL, POWERFUL, TOWER);
            m_wordPicker.Register(PLACE, "Twisted Elder Tree", GOOD, MAGICAL, TOWER);
            m_wordPicker.Register(PLACE, "Misty Marshes", BAD, WET);
            m_wordPicker.Register(PLACE, "Candyland", GOOD, MAGICAL);
            // PET is the filter used by the pet-themed templates. Words such as dog and horse
            // carry both PET and WILD, so they fill either kind of parameter.
            m_wordPicker.Register(ANIMAL, "cat", PET);
            m_wordPicker.Register(ANIMAL, "pig", PET);
            m_wordPicker.Register(ANIMAL, "chicken", PET);
            m_wordPicker.Register(ANIMAL, "hamster", PET);
            m_wordPicker.Register(ANIMAL, "dog", PET, WILD);
            m_wordPicker.Register(ANIMAL, "horse", PET, WILD);
            m_wordPicker.Register(ANIMAL, "wolf", WILD);
            m_wordPicker.Register(ANIMAL, "deer", WILD);
            m_wordPicker.Register(ANIMAL, "zebra", WILD);
            m_wordPicker.Register(ANIMAL, "lyon", WILD);
            m_wordPicker.Register(ANIMAL, "tyger", WILD);
            m_wordPicker.Register(ANIMAL, "shark", WILD, WET);
            m_wordPicker.Register(ANIMAL, "pidgeon", WILD, FLYING);
            m_wordPicker.Register(ANIMAL, "raven", WILD, FLYING);
            m_wordPicker.Register(ANIMAL, "eagle", WILD, FLYING);
            m_wordPicker.Register(ANIMAL, "frog", WILD, WET);
            m_wordPicker.Register(ANIMAL, "fish", WILD, WET);
            // horse is registered a second time with the same bits. It therefore appears twice in
            // each of its lists and is drawn twice as often as a single entry under the same
            // filter.
            m_wordPicker.Register(ANIMAL, "horse", WILD, PET);
            m_wordPicker.Register(ANIMAL, "cow", PET);
            m_wordPicker.Register(ANIMAL, "snake", WILD, BAD, NIMBLE);
            m_wordPicker.Register(ANIMAL, "spider", WILD, BAD);
            m_wordPicker.Register(ANIMAL, "duck", WILD, PET, BAD);
            m_wordPicker.Register(ANIMAL, "rabbit", WILD, BAD, POWERFUL, UNHOLY);
            m_wordPicker.Register(ANIMAL, "dolphin", WILD, WET, GOOD);
            m_wordPicker.Register(ANIMAL, "bear", WILD);
            m_wordPicker.Register(ANIMAL, "elephant", WILD, STRONG);
            m_wordPicker.Register(ANIMAL, "platypus", WILD, PET, GOOD);
            m_wordPicker.Register(ANIMAL, "goat", WILD);
            m_wordPicker.Register(ANIMAL, "seagull", WILD, MAGICAL, FLYING);
            // Several creatures have five attributes and so land in 32 lists each. A word that
            // carries both GOOD and BAD, such as fairy or changeling, matches filters asking for
            // either.
            m_wordPicker.Register(CREATURE, "dragon", RICH, BAD, FLYING, POWERFUL, MAGICAL);
            m_wordPicker.Register(CREATURE, "fairy", MAGICAL, GOOD, BAD);
            m_wordPicker.Register(CREATURE, "elf", MAGICAL, GOOD);
            m_wordPicker.Register(CREATURE, "drow", MAGICAL, BAD);
            m_wordPicker.Register(CREATURE, "dwarf", GOOD, RICH);
            m_wordPicker.Register(CREATURE, "duergar", BAD, RICH);
            m_wordPicker.Register(CREATURE, "goblin", BAD, POOR);
            m_wordPicker.Register(CREATURE, "orc", BAD, POOR);
            m_wordPicker.Register(CREATURE, "hobgoblin", BAD, POOR);
            m_wordPicker.Register(CREATURE, "changeling", BAD, GOOD, MAGICAL, FLYING, WET);
            m_wordPicker.Register(CREATURE, "troll", BAD);
            m_wordPicker.Register(CREATURE, "gnome", GOOD, MAGICAL);
            m_wordPicker.Register(CREATURE, "dryad", MAGICAL);
            m_wordPicker.Register(CREATURE, "vampire", BAD, POWERFUL, MAGICAL, SMART);
            m_wordPicker.Register(CREATURE, "werewolf", WILD, BAD, STRONG);
            m_wordPicker.Register(CREATURE, "kobold", BAD, POOR);
            m_wordPicker.Register(CREATURE, "golem", MAGICAL, STRONG);
            m_wordPicker.Register(CREATURE, "water elemental", WILD, MAGICAL);
            m_wordPicker.Register(CREATURE, "fire elemental", WILD, MAGICAL);
            m_wordPicker.Register(CREATURE, "wind elemental", WILD, MAGICAL);
            m_wordPicker.Register(CREATURE, "earth elemental", WILD, MAGICAL);
            m_wordPicker.Register(CREATURE, "treant", WILD, GOOD);
            m_wordPicker.Register(CREATURE, "skeleton", BAD, UNDEAD, POOR);
            m_wordPicker.Register(CREATURE, "zombie", BAD, UNDEAD, POOR);
            m_wordPicker.Register(CREATURE, "ghost", BAD, UNDEAD);
            m_wordPicker.Register(CREATURE, "beholder", BAD, MAGICAL, POWERFUL);
            m_wordPicker.Register(CREATURE, "illithid", BAD, MAGICAL, POWERFUL, SMART);
            m_wordPicker.Register(CREATURE, "lich", BAD, MAGICAL, POWERFUL, SMART);
            m_wordPicker.Register(CREATURE, "demon", BAD, MAGICAL, POWERFUL, UNHOLY);
            m_wordPicker.Register(CREATURE, "angel", GOOD, MAGICAL, POWERFUL, HOLY);
            m_wordPicker.Register(CREATURE, "sphinx", MAGICAL, SMART);
            m_wordPicker.Register(CREATURE, "hydra", BAD, WILD);
            m_wordPicker.Register(CREATURE, "gryphon", WILD, FLYING);
            m_wordPicker.Register(CREATURE, "behemoth", WILD, STRONG);
            m_wordPicker.Register(CREATURE, "rabbit", BAD, POWERFUL, UNHOLY, FLYING);
            // Artifacts are drawn with RICH or MAGICAL filters. Golden Apple carries both bits, so
            // it can fill either kind of parameter.
            m_wordPicker.Register(ARTIFACT, "King's Crown", RICH);
            m_wordPicker.Register(ARTIFACT, "King's Scepter", RICH);
            m_wordPicker.Register(ARTIFACT, "Timegazer Orb", MAGICAL);
            m_wordPicker.Register(ARTIFACT, "Eye of the Blind", MAGICAL);
            m_wordPicker.Register(ARTIFACT, "Nose of Gogol", BAD);
            m_wordPicker.Register(ARTIFACT, "Kraken's Egg", WILD);
            m_wordPicker.Register(ARTIFACT, "Phoenix Feather", WILD);
            m_wordPicker.Register(ARTIFACT, "Deadhunter Sword", MAGICAL);
            m_wordPicker.Register(ARTIFACT, "Kneeseeker Arrow", MAGICAL);
            m_wordPicker.Register(ARTIFACT, "Kingdom Key", RICH);
            m_wordPicker.Register(ARTIFACT, "Golden Apple", RICH, MAGICAL);
            // Weapons carry damage-kind bits. Param(WEAPON, SLASHING) draws from the sword-like
            // entries and the slashing polearms, and also dagger, which carries both PIERCING and
            // SLASHING.
            m_wordPicker.Register(WEAPON, "club", BASHING);
            m_wordPicker.Register(WEAPON, "warhammer", BASHING);
            m_wordPicker.Register(WEAPON, "mace", BASHING);
            m_wordPicker.Register(WEAPON, "maul", BASHING);
            m_wordPicker.Register(WEAPON, "flail", BASHING);
            m_wordPicker.Register(WEAPON, "morningstar", BASHING);
            m_wordPicker.Register(WEAPON, "sword", SLASHING);
            m_wordPicker.Register(WEAPON, "cinquedea", SLASHING);
            m_wordPicker.Register(WEAPON, "bastard sword", SLASHING);
            m_wordPicker.Register(WEAPON, "sicle", SLASHING);
            m_wordPicker.Register(WEAPON, "scythe", SLASHING, POLEARM);
            m_wordPicker.Register(WEAPON, "scimitar", SLASHING);
            m_wordPicker.Register(WEAPON, "axe", SLASHING);
            m_wordPicker.Register(WEAPON, "halberd", SLASHING, POLEARM);
            m_wordPicker.Register(WEAPON, "glaive", SLASHING, POLEARM);
            m_wordPicker.Register(WEAPON, "pike", PIERCING, POLEARM);
            m_wordPicker.Register(WEAPON, "spear", PIERCING);
            m_wordPicker.Register(WEAPON, "lance", PIERCING, POLEARM);
            m_wordPicker.Register(WEAPON, "guisarme", PIERCING, POLEARM);
            m_wordPicker.Register(WEAPON, "dagger", PIERCING, SLASHING);
            m_wordPicker.Register(WEAPON, "rapier", PIERCING);
            m_wordPicker.Register(WEAPON, "wand", MAGICAL, RANGED);
            m_wordPicker.Register(WEAPON, "staff", RANGED, MAGICAL, BASHING);

            // A parameter such as Param(POSSESSIVE_PRONOUN, 0, 0) has filter 0 plus its group's
            // bit. With bit MALE it looks up key MALE and gets his. The word her is registered
            // under two types without conflict, because each type has its own mask dictionary.
            m_wordPicker.Register(PERSONAL_SUBJECT_PRONOUN, "he", MALE);
            m_wordPicker.Register(PERSONAL_SUBJECT_PRONOUN, "she", FEMALE);
            m_wordPicker.Register(PERSONAL_OBJECT_PRONOUN, "him", MALE);
            m_wordPicker.Register(PERSONAL_OBJECT_PRONOUN, "her", FEMALE);
            m_wordPicker.Register(POSSESSIVE_PRONOUN, "his", MALE);
            m_wordPicker.Register(POSSESSIVE_PRONOUN, "her", FEMALE);
            m_wordPicker.Register(PEOPLE_TITLE, "mr.", MALE);
            m_wordPicker.Register(PEOPLE_TITLE, "mrs.", FEMALE);
            m_wordPicker.Register(PEOPLE_TITLE, "miss", FEMALE);

            //Rank 0

            //Dexterity
            RegisterQuestTemplate(m_traitController.Dex, 0)
                .Verb("Race")
                .Template("A Day at the Races", "The citizens of {0} are tired of never winning any medals at {1} sports festival. {V} and win a medal for them.")
                    .Param(PLACE, GOOD)
                    .Param(PLACE);

            // The builder goes into the registry before its chain configures it. The registry
            // holds the reference, so the Verb, Template and Param calls that follow still take
            // effect.
            RegisterQuestTemplate(m_traitController.Dex, 0)
                .Verb("Ride")
                .Template("Scenic Route", "The {0}'s daughter wants to have a romantic encounter with a young knight. {V} through the {1} along with her, but no touching.")
                    .Param(TITLE, RICH)
                    .Param(PLACE, MAGICAL);


            // ConcordanceGroup(1, 2) here is group 0. Execute draws 1 or 2 once, and both the
            // PERSON parameter (POOR | bit) and the POSSESSIVE_PRONOUN parameter (0 | bit) use it.
            // With bit 2 the name comes from the female POOR names and the pronoun is her. The JOB
            // parameter has no group and is filtered by POOR only.
            RegisterQuestTemplate(m_traitController.Dex, 0)
                .Verb("Track")
                .Template("Missing {0:T}", "{1:T} {2} had a hard working day to arrive home and find that {3} {0} was missing. We were hired to go out and {v} the {0}.")
                    .Param(ANIMAL, PET)
                    .Param(JOB, POOR)
                    .Param(PERSON, POOR, 0)
                    .Param(POSSESSIVE_PRONOUN, 0, 0)
                        .ConcordanceGroup(1, 2);

            // A template with no Param calls formats against an empty word array. That works only
            // because its text has no numbered placeholders, just {V} or {v}, which are replaced
            // before formatting.
            RegisterQuestTemplate(m_traitController.Dex, 0)
                .Verb("Steal")
                .Template("Hard Candy", "The local candy factory has a monopoly on candy all over the land. {V} the warehouse key and hand it over to the candymaker union leader.");

            // Placeholders may use the parameters in any order and more than once. {1:T} in the
            // title and {1} in the text both take the weapon drawn for index 1, and
            // CustomStringFormat handles the :T specifier.
            RegisterQuestTemplate(m_traitController.Dex, 0)
                .Verb("Deliver")
                .Template("{1:T} Delivery", "{0} the Blacksmith has finished forging the Commander's {1}. {V} the {1} to the Commander quickly!")
                    .Param(PERSON, 36)
                    .Param(WEAPON);

            //Intelligence
            RegisterQuestTemplate(m_traitController.Int, 0)
                .Verb("Listen")
                .Template("Isaac's Plea", "A little boy called Isaac has been rescued from {0}. He is in shock, and needs some counseling. {V} to his story and soothe his wounds.")
                    .Param(PLACE, BAD);

            RegisterQuestTemplate(m_traitController.Int, 0)
                .Verb("Cook")
                .Template("Delicious {0:T} cake", "The most delicious food ever: The fabled {0:L} skin cake. You must find its ingredients in {1} and {v} them this night during the venusian solstice.")
                    .Param(CREATURE, BAD)
                    .Param(PLACE, BAD);

            RegisterQuestTemplate(m_traitController.Int, 0)
                .Verb("Write")
                .Template("Knowledge Hunger", "My pet {0} has eaten my homework again. I need someone to {v} my essay or I'll be executed in front of the class.")
                .Param(ANIMAL, PET);


            RegisterQuestTemplate(m_traitController.Int, 0)
                .Verb("Discover")
                .Template("The 36th Camel", "A crazy mathematician stole one of our camels after helping us sort through our father's will. {V} how he did it and bring it back.");

            // Several verbs give Execute a list to draw one verb from each run, here Convince or
            // Persuade.
            RegisterQuestTemplate(m_traitController.Int, 0)
                .Verb("Convince", "Persuade")
                .Template("Diplomacy 101", "{0}'s mule refuses to move, and his cart now bars the streets. The peasants are getting angry. {V} the mule to move!")
                .Param(PERSON, MALE | POOR);

            //Strength
            RegisterQuestTemplate(m_traitController.Str, 0)
                .Verb("Open")
                .Template("Canned Help", "The smallpox has taken its toll on my arms, so I need help {v}[c40000]ing[-] this can of {0} meat.")
                .Param(ANIMAL);

            // Each parameter is drawn independently. Here the MALE and FEMALE filters select from
            // separate name lists, because no name carries both bits. In general, two parameters
            // of the same type with overlapping filters can draw the same word.
            RegisterQuestTemplate(m_traitController.Str, 0)
                .Verb("Split")
                .Template("An Eye for an Eye", "{0} and {1} are having a dispute over who should keep their baby. {V} the infant in two so both parties will be satisfied.")
                .Param(PERSON, MALE)
                .Param(PERSON, FEMALE);

            // {v}[c40000]ing[-] becomes the lower-case verb in markup followed by the suffix in
            // the same markup, e.g. [c40000]carry[-][c40000]ing[-]. Group 0 spans three
            // parameters, so the name, the possessive and the subject pronoun all share one gender
            // bit.
            RegisterQuestTemplate(m_traitController.Str, 0)
                .Verb("Carry")
                .Template("{2}'s Drudge", "{1:T} {2} is taking {3} pet {0} to the vet, but {4} is weak and needs help {v}[c40000]ing[-] the animal.")
                    .Param(ANIMAL, PET)
                    .Param(JOB, POOR)
                    .Param(PERSON, POOR, 0)
                    .Param(POSSESSIVE_PRONOUN, 0, 0)
                    .Param(PERSONAL_SUBJECT_PRONOUN, 0, 0)
                        .ConcordanceGroup(1, 2);

            // The title and the description format against the same word array, so {0} in both
            // places is the same name.
            RegisterQuestTemplate(m_traitController.Str, 0)
                .Verb("Fight")
                .Template("{0} the Bully", "The local school bullies are running amok on our village. Someone {v} {0}, the bully king, and teach them a lesson.")
                    .Param(PERSON, BAD);

            RegisterQuestTemplate(m_traitController.Str, 0)
                .Verb("Carry")
                .Template("Old {0}'s Arthritis", "Old {0} is at the market, and has a weak back. Help {0} to {v} the groceries back home.")
                    .Param(PERSON, 36);


            //Rank 1

            //Dexterity
            RegisterQuestTemplate(m_traitController.Dex, 1)
                .Verb("Steal", "Loot", "Ransack")
                .Template("Dangerous Medicine", "{0} {1} is deadly sick! The disease can only be healed by consuming a {2}'s egg! We need a Knight to find a nest and {v} an egg to cure the {0}.")
                    .Param(TITLE, MALE | NOBLE)
                    .Param(PERSON, MALE | GOOD | RICH)
                    .Param(CREATURE, WILD | FLYING);

            // Parameters 2 and 3 share group 0, so the title and the personal name agree in
            // gender. For example, bit 1 gives a male RICH title such as King and a male RICH
            // name.
            RegisterQuestTemplate(m_traitController.Dex, 1)
                .Verb("Steal")
                .Template("Ocean's One", "We need someone to perform a high risk heist in {0}. You need to {v} the fabled {1} from {2} {3}'s personal stash. Don't be caught.")
                    .Param(PLACE, GOOD)
                    .Param(ARTIFACT, RICH)
                    .Param(TITLE, RICH, 0)
                    .Param(PERSON, RICH, 0)
                        .ConcordanceGroup(1, 2);

            RegisterQuestTemplate(m_traitController.Dex, 1)
                .Verb("Evade")
                .Template("Medieval Gear", "The guardsmen guild of {0} needs to test their new recruits. Go to ther fortress and try to {v} them all until you reach its top.")
                    .Param(PLACE, GOOD);

            RegisterQuestTemplate(m_traitController.Dex, 1)
                .Verb("Sneak")
                .Template("Beggars Banquet", "Recently we are seeing too many undead beggars at the Soup Tower. We need someone to {v} in and poison their food to make our village seem sucessfull again.");

            //Intelligence
            RegisterQuestTemplate(m_traitController.Int, 1)
                .Verb("Decipher", "Interpret", "Decrypt")
                .Template("{0}'s Letter", "{0}, the {1}, has received a scroll in another language and can't {v} it. Help {0} {v} the spell!")
                    .Param(PERSON, POOR)
                    .Param(JOB, POOR | MAGICAL);

            // The PERSON filter includes a fixed MALE bit and no group, which matches the literal
            // he and him in the text. {0:T} formats the JOB word through CustomStringFormat.
            RegisterQuestTemplate(m_traitController.Int, 1)
                .Verb("Heal")
                .Template("Twitching Curse", "{0:T} {1} is afflicted by the twitching curse, moving aimlessly, saying he is looking for the sacred {2:T} fossil. End his misery by {v}[c40000]ing[-] him.")
                    .Param(JOB, POOR)
                    .Param(PERSON, MALE | GOOD | POOR)
                    .Param(CREATURE, POWERFUL);

            // {v}[c40000]ped[-] adds a suffix in the same way as the ing templates.
            RegisterQuestTemplate(m_traitController.Int, 1)
                .Verb("Map")
                .Template("{0}'s Pilgrimage", "Explore the vast {0} along with the {1}'s cartographers. Once every nook and cranny are {v}[c40000]ped[-] you can return home.")
                    .Param(PLACE, WET)
                    .Param(TITLE, RICH);

            RegisterQuestTemplate(m_traitController.Int, 1)
                .Verb("Purify")
                .Template("Crystal Chronicles", "A strange crystal is emanating a dark miasma at {0} . Take the mystical {1} there to {v} the crystal for once")
                    .Param(PLACE, BAD)
                    .Param(ARTIFACT, MAGICAL);

            //Strength
            RegisterQuestTemplate(m_traitController.Str, 1)
                .Verb("Push", "Break")
                .Template("A Stone in the Shoe", "A huge boulder is blocking the road between {0} and {1}. A Knight is requested to {v} it and restore the safe passage.")
                    .Param(PLACE, WILD)
                    .Param(PLACE, GOOD);

            RegisterQuestTemplate(m_traitController.Str, 1)
                .Verb("Lift")
                .Template("Do You Even Lift?", "A boulder is blocking the milk road path. Help us {v} it or {0} won't have booze for another month.")
                    .Param(PLACE, GOOD);

            RegisterQuestTemplate(m_traitController.Str, 1)
                .Verb("Battle")
                .Template("Are We Having Fun?", "{V} the mighty {0} at {1} and bring back its heart to please the {2} bloodlust.")
                    .Param(CREATURE, POWERFUL)
                    .Param(PLACE, BAD)
                    .Param(TITLE, RICH);

            RegisterQuestTemplate(m_traitController.Str, 1)
                .Verb("Combat")
                .Template("Horde Encounter", "A horde of {0}s is attacking our village. We need reinforcements to {v} them.")
                    .Param(CREATURE, BAD | POOR);


            //Rank 2

            //Dexterity
            RegisterQuestTemplate(m_traitController.Dex, 2)
                .Verb("Run", "Ride")
                .Template("{0}'s Grandpa Funeral", "Sadly, {0}'s grandpa has passed away. Most of {1} family lives in another city. You must {v} as fast as you can there so the family can come to the funeral.")
                    .Param(PERSON, 0, 0)
                    .Param(POSSESSIVE_PRONOUN, 0, 0)
                        .ConcordanceGroup(1, 2);

            RegisterQuestTemplate(m_traitController.Dex, 2)
                .Verb("Dodge")
                .Template("Dodge This!", "The {0}'s daughter wants to practice her bow and arrow skills. We need a knight brave enough to {v} all her arrows.")
                .Param(TITLE, RICH);

            // {0:T} in the title and the plain {0} in the text take the same creature word.
            RegisterQuestTemplate(m_traitController.Dex, 2)
                .Verb("Trap")
                .Template("The {0:T} Who Knew Too Much", "A savage {0} has stolen our treasure map. We need someone to {v} and interrogate him to get it back.")
                .Param(CREATURE, BAD | POOR);

            //Intelligence
            RegisterQuestTemplate(m_traitController.Int, 2)
                .Verb("Teach")
                .Template("Squire School", "Our village is opening a Knight Academy, and we need a experienced Knight to {v} them to fight in a knightly fashion.");

            RegisterQuestTemplate(m_traitController.Int, 2)
                .Verb("Solve")
                .Template("What is a Knight?", "A Sphinx is halting our exploration of {0}. We need one brave knight to {v} its riddles.")
                    .Param(PLACE, BAD);

            // Indices 1, 2 and 4 share group 0, so the object pronoun {4} takes the gender bit
            // shared with {1} and {2}. The PERSON at index 0 has no group, so its gender is drawn
            // independently of {4}.
            RegisterQuestTemplate(m_traitController.Int, 2)
                .Verb("Convince", "Persuade", "Advise")
                .Template("{2}'s HR Consultant", "{0} is a good plebeian worker and wants to work for {1} {2} as a {3}. You must {v} the {1} to give this job to {4}.")
                    .Param(PERSON, 36)
                    .Param(TITLE, RICH, 0)
                    .Param(PERSON, RICH, 0)
                    .Param(JOB, POOR)
                    .Param(PERSONAL_OBJECT_PRONOUN, 0, 0)
                        .ConcordanceGroup(1, 2);

            //Strength
            RegisterQuestTemplate(m_traitController.Str, 2)
                .Verb("Kill", "Assault", "Beat")
                .Template("Making Justice to Poor {0}", "{0} is constantly being robbed by {1}. This can't go on anymore. Let's {v} {1} ending {0}' sufferings.")
                    .Param(PERSON, 36)
                    .Param(PERSON, BAD | POOR);

            RegisterQuestTemplate(m_traitController.Str, 2)
                .Verb("Butcher")
                .Template("Two Many Cats", "There's a cat infestation on {0}. We need a brave and insensible knight to {v} them all before they consume all our land.")
                    .Param(PLACE);

            RegisterQuestTemplate(m_traitController.Str, 2)
                .Verb("Wrestle")
                .Template("Super Knight Brawl", "The weekly wrestling championship of {0} is near and my husband can't compete. You must wear his mask and {v} in his place.")
                    .Param(PLACE);

            //Rank 3
            //Dexterity
            RegisterQuestTemplate(m_traitController.Dex, 3)
                .Verb("Sneak")
                .Template("The {0} Job", "{V} through the {0} citadel, and steal the almighty {1}. Don't be caught, or you'll never be heard of again.")
                    .Param(PLACE, BAD)
                    .Param(ARTIFACT, MAGICAL);

            // {V} in the description becomes the verb as registered, here Hide, wrapped in markup,
            // wherever it appears in the sentence.
            RegisterQuestTemplate(m_traitController.Dex, 3)
                .Verb("Hide")
                .Template("In Another Castle", "The {0} Overlord kidnapped the {1}'s daughter. You can't just barge into his castle and jump on him. But you could {V} inside a horse wagon...")
                    .Param(CREATURE, BAD)
                    .Param(TITLE, RICH);

            // The filter TOWER | BAD narrows the draw to places that carry both bits.
            RegisterQuestTemplate(m_traitController.Dex, 3)
                .Verb("Ring")
                .Template("The Weeping Bells", "The furtive pygmy needs help {v}[c40000]ing[-] the {0}'s Bell in his quest for vengeance. Help him through jolly cooperation.")
                    .Param(PLACE, TOWER | BAD);
            
            //Intelligence
            RegisterQuestTemplate(m_traitController.Int, 3)
                .Verb("Understand")
                .Template("The Tetragrammaton", "The King's archeologists have located the Tetragrammaton, however, they have no idea of what it is. Help them {v} it.");

            // {0:T} and {0:L} read the same creature word. The filter MAGICAL | BAD selects
            // creatures such as drow, dragon, vampire or demon.
            RegisterQuestTemplate(m_traitController.Int, 3)
                .Verb("Pass")
                .Template("Undead SAT", "The {0:T} Academy's application tests are nearing. For each knight successfully enrolled there's one less {0:L} to fight. It's your duty to {v} this test.")
                    .Param(CREATURE, MAGICAL | BAD);

            RegisterQuestTemplate(m_traitController.Int, 3)
                .Verb("Find")
                .Template("Plato's Rock", "There are some rumours about a crazy alchemist turning lead into gold in a shack near {0}. {V} and slay him before the globalized economy collapses (again).")
                    .Param(PLACE, BAD);

            //Strength
            RegisterQuestTemplate(m_traitController.Str, 3)
                .Verb("Supress")
                .Template("The Undead Strike", "The {0:T} union is on strike again. They are demanding better pay and healthcare benefits. {V} the strike in a way that would make {1} {2} proud.")
                    .Param(CREATURE, UNDEAD)
                    .Param(TITLE, RICH, 0)
                    .Param(PERSON, BAD, 0)
                        .ConcordanceGroup(1, 2);

            RegisterQuestTemplate(m_traitController.Str, 3)
                .Verb("Smite")
                .Template("To Smithereens", "The great blacksmith {0} needs help reforging the legendary {1}. {V} the artifact until its magic is restored.")
                    .Param(PERSON, MALE)
                    .Param(ARTIFACT, MAGICAL);

            RegisterQuestTemplate(m_traitController.Str, 3)
                .Verb("Protect")
                .Template("Sacred Realm's Bouncer", "The mage guild of {0} needs a strong Knight to {v} them while they channel open the door to the Sacred Realm.")
                    .Param(PLACE, POWERFUL);

            //Rank 4
            //Dexterity
            RegisterQuestTemplate(m_traitController.Dex, 4)
                .Verb("Tame")
                .Template("Big Pet Shop of Horrors", "The {0} wants a pet {1}. We need a nimble knight to find and {v} this beast.")
                    .Param(TITLE, RICH)
                    .Param(CREATURE, WILD);

            // Two CREATURE parameters with different filters. {0} comes from creatures carrying
            // BAD and POOR, and {3} from creatures carrying SMART, POWERFUL and BAD together:
            // vampire, illithid or lich.
            RegisterQuestTemplate(m_traitController.Dex, 4)
                .Verb("Sneak", "Slither", "Crawl")
                .Template("Mission: {0:T}", "The {1} has been stolen! Reports say that it is now in posession of a {0} horde, commanded by {2}, the {3}. The King requests Knights to {v} through the horde and reclaim the {1} without being noticed.")
                    .Param(CREATURE, BAD | POOR)
                    .Param(ARTIFACT, MAGICAL)
                    .Param(PERSON, CREATURENAME)
                    .Param(CREATURE, SMART | POWERFUL | BAD);

            //Intelligence
            RegisterQuestTemplate(m_traitController.Int, 4)
                .Verb("Find")
                .Template("{0}'s Own Bookworm", "A magical bug is eating away all of {0} {1}'s sacred archives in {2}. You must {v} it and squish it before it devours all knowledge known to man.")
                    .Param(TITLE, RICH, 0)
                    .Param(PERSON, RICH, 0)
                    .Param(PLACE)
                        .ConcordanceGroup(1, 2);

            // Param(WEAPON, SLASHING) draws only slashing weapons. {0:T} in the title and {0} in
            // the text use the same word.
            RegisterQuestTemplate(m_traitController.Int, 4)
                .Verb("Enchant")
                .Template("A {0:T} of Legend", "The King requests a weapon to gift the Kingdom's newest hero. He is in need of someone to {v} a {0} crafted by the Royal Blacksmith!")
                    .Param(WEAPON, SLASHING);

            //Strength
            RegisterQuestTemplate(m_traitController.Str, 4)
                .Verb("Fight")
                .Template("{1}'s Arena", "{V} through hundreds of enemy waves in the far away {1} gladiator arena. The {0} will be pleased if you win, or even if you run away shamelessly.")
                    .Param(TITLE, RICH)
                    .Param(PLACE, BAD);

            // The filter RICH | NOBLE matches titles carrying both bits, such as King, Duke or
            // Countess. It excludes Lord, Lady and the holy titles.
            RegisterQuestTemplate(m_traitController.Str, 4)
                .Verb("Slay", "Defeat", "Banish")
                .Template("{0} Rises", "{0}, the powerful {1}, is striking terror in the kingdom. The {2} requests aid to {v} it and restore the peace!")
                    .Param(PERSON, CREATURENAME)
                    .Param(CREATURE, POWERFUL | MAGICAL)
                    .Param(TITLE, RICH | NOBLE);
        }

        /// <summary>
        /// Creates one builder and adds that same instance to the list of each given rank, so a
        /// template registered under several ranks is one shared object. With no ranks the builder
        /// is still returned but Generate can never reach it. The caller configures it through the
        /// returned reference.
        /// </summary>
        private QuestBuilder RegisterQuestTemplate(Trait trait, params int[] ranks)
        {
            var quest = new QuestBuilder(m_wordPicker, m_random);
            foreach (var rank in ranks)
            {
                // GetQuestBuilderList creates the trait and rank levels on first use, so
                // registration needs no earlier setup.
                GetQuestBuilderList(trait.Name, rank).Add(quest);
            }

            return quest;
        }

        /// <summary>
        /// Returns the live list for a trait name and rank, creating any missing level. Generate
        /// also goes through here, so asking for an unregistered pair adds and returns an empty
        /// list instead of failing at the lookup.
        /// </summary>
        private IList<QuestBuilder> GetQuestBuilderList(string traitName, int rank)
        {
            if (!this.m_questBuilders.ContainsKey(traitName))
            {
                this.m_questBuilders.Add(traitName, new Dictionary<int, IList<QuestBuilder>>());
            }

            // The trait level is guaranteed to exist here, because the check above adds it when
            // missing.
            var ranks = this.m_questBuilders[traitName];
            if (!ranks.ContainsKey(rank))
            {
                ranks.Add(rank, new List<QuestBuilder>());
            }

            return ranks[rank];
        }

        /// <summary>
        /// Chooses a template by random index from the list for this trait and rank, and executes
        /// it. Each call draws fresh words, verb and concordance bits, so repeated calls with the
        /// same template still vary.
        /// </summary>
        public Quest Generate(int rank, Trait trait)
        {
            var questBuilders = this.GetQuestBuilderList(trait.Name, rank);
            // If the list is empty, ElementAt throws whatever index Range returns, so only trait
            // and rank pairs registered in Setup give a quest.
            var builder = questBuilders.ElementAt(m_random.Range(0, questBuilders.Count()));
            // The rank and trait passed in are stored in the Quest as given. The ranks a builder
            // was registered under are not consulted.
            return builder.Execute(rank, trait);
        }

        /// <summary>
        /// Stores each word once for every subset of its attributes. Pick can then answer "any word
        /// having at least these bits" with one exact-key lookup, instead of scanning and testing
        /// masks.
        /// </summary>
        private class WordPicker
        {
            /// <summary>
            /// The key levels are word type, then attribute mask, then words. Key 0 in each type
            /// holds every word of that type, because the empty subset is always among the
            /// generated keys.
            /// </summary>
            private IDictionary<uint, IDictionary<uint, IList<string>>> m_words;
            private IRandom m_random;

            public WordPicker(IRandom random)
            {
                m_words = new Dictionary<uint, IDictionary<uint, IList<string>>>();
                m_random = random;
            }

            /// <summary>
            /// Adds the text to the list of every OR-combination of its attributes. For example,
            /// attributes WILD and FLYING give keys 0, FLYING, WILD and WILD | FLYING, so the word
            /// answers any of those four filters. A word with no attributes goes into key 0 only,
            /// and registering the same text again adds a second copy.
            /// </summary>
            public void Register(uint type, string text, params uint[] attributes)
            {
                var typeDictionary = this.GetTypeDictionary(type);
                // Index 0 starts the recursion over the whole attribute array.
                var filterKeys = GetFilterKeys(attributes, 0);

                foreach (var key in filterKeys)
                {
                    IList<string> filter = this.GetFilterList(typeDictionary, key);
                    filter.Add(text);
                }
            }

            /// <summary>
            /// Returns a random word whose attributes include every bit of filters, or the empty
            /// string when no list exists for that type and mask. Only subsets of registered
            /// attributes become keys, so a mask with a bit that no word of the type carries always
            /// misses.
            /// </summary>
            public string Pick(uint type, uint filters)
            {
                try
                {
                    // Either indexer throws KeyNotFoundException for a missing key, and the catch
                    // below turns that into an empty string.
                    var items = this.m_words[type][filters];
                    // The random index is passed to ElementAt; an index outside the list throws
                    // and also lands in the catch.
                    return items.ElementAt(m_random.Range(0, items.Count()));
                }
                catch
                {
                    // The empty string flows silently into the quest text, and the caller gets no
                    // error.
                    return string.Empty;
                }
            }

            /// <summary>
            /// Gets or creates the mask dictionary for one word type.
            /// </summary>
            private IDictionary<uint, IList<string>> GetTypeDictionary(uint type)
            {
                if (!this.m_words.ContainsKey(type))
                {
                    this.m_words.Add(type, new Dictionary<uint, IList<string>>());
                }

                return this.m_words[type];
            }

            /// <summary>
            /// Gets or creates the word list for one mask within a type.
            /// </summary>
            private IList<string> GetFilterList(IDictionary<uint, IList<string>> typeDictionary, uint filterKey)
            {
                if (!typeDictionary.ContainsKey(filterKey))
                {
                    typeDictionary.Add(filterKey, new List<string>());
                }

                return typeDictionary[filterKey];
            }

            /// <summary>
            /// Builds every OR-combination of filters from index onward, recursively. The base case
            /// returns a list holding only 0, and each level appends a copy of the entries it
            /// received with filters[index] OR-ed in, doubling the list. Trace for [A, B]: index 2
            /// gives [0], index 1 gives [0, B], index 0 gives [0, B, A, A|B]. A repeated attribute
            /// produces duplicate keys, and Register would then add the word twice to those lists.
            /// </summary>
            private IList<uint> GetFilterKeys(uint[] filters, int index)
            {
                if (index == filters.Length)
                {
                    return new List<uint>() { 0 };
                }

                // Recursing first means the deeper attributes are combined before this one is
                // OR-ed in, which gives the key order shown above.
                var internalList = this.GetFilterKeys(filters, index + 1);

                // Count is read once before the loop because the loop appends to the same list.
                // Testing the live count would keep visiting the new entries and never finish.
                var internalCount = internalList.Count();
                for (int i = 0; i < internalCount; i++)
                {
                    // Each new key is an existing key plus this attribute, so both the subsets
                    // without and with filters[index] end up in the list.
                    internalList.Add(internalList[i] | filters[index]);
                }

                return internalList;
            }
        }

        /// <summary>
        /// One quest template: a title and a description with numbered placeholders, some candidate
        /// verbs, and an ordered list of parameters, each with a type, a filter mask and an
        /// optional concordance group. Setup configures it through chained calls, and Execute then
        /// runs it any number of times. Execute keeps its drawn values in local variables, so runs
        /// do not affect each other.
        /// </summary>
        private class QuestBuilder
        {
            private string m_name;
            private string m_desc;
            /// <summary>
            /// The candidate verbs as registered. The title uses them plain, and the description
            /// wraps them in markup.
            /// </summary>
            private string[] m_verbs;

            private WordPicker m_wordPicker;
            private IRandom m_random;

            /// <summary>
            /// The three parallel lists below get one entry per Param call at the same index, and
            /// m_param_count equals their length. Entry i describes the word that fills placeholder
            /// {i}.
            /// </summary>
            private int m_param_count;
            private IList<uint> m_types;
            private IList<uint> m_filters;
            /// <summary>
            /// For each parameter, an index into m_concordanceGroups, or -1 for none.
            /// </summary>
            private IList<int> m_concordanceFilters;
            /// <summary>
            /// Each entry is the set of bit values one group may take, and Execute draws one value
            /// per group on every run.
            /// </summary>
            private IList<uint[]> m_concordanceGroups;

            public QuestBuilder(WordPicker wordPicker, IRandom random)
            {
                this.m_wordPicker = wordPicker;
                this.m_random = random;
                this.m_param_count = 0;
                this.m_types = new List<uint>();
                this.m_filters = new List<uint>();
                this.m_concordanceFilters = new List<int>();
                this.m_concordanceGroups = new List<uint[]>();
            }

            /// <summary>
            /// Stores the title text and the description. Placeholders are not checked against the
            /// parameters here; a mismatch only shows up when Execute formats.
            /// </summary>
            public QuestBuilder Template(string name, string desc)
            {
                this.m_name = name;
                // The description gets a leading markup tag ahead of the text, and the verb markup
                // added in Execute follows it.
                this.m_desc = string.Format("[000000]{0}", desc);
                return this;
            }

            /// <summary>
            /// Replaces the verb list. Execute picks one verb per run and indexes this array, so it
            /// needs at least one verb set before any run.
            /// </summary>
            public QuestBuilder Verb(params string[] verbs)
            {
                this.m_verbs = verbs;
                return this;
            }

            /// <summary>
            /// Appends a group, and its position among the ConcordanceGroup calls is the index a
            /// Param refers to. It may be called after the Params that use it, because groups are
            /// resolved only in Execute. A Param naming an index with no group makes the lookup in
            /// Execute throw outside its try blocks.
            /// </summary>
            public QuestBuilder ConcordanceGroup(params uint[] filters)
            {
                this.m_concordanceGroups.Add(filters);
                return this;
            }

            /// <summary>
            /// An unfiltered parameter: filter 0 draws from every word of the type.
            /// </summary>
            public QuestBuilder Param(uint type)
            {
                return Param(type, 0);
            }

            /// <summary>
            /// A parameter with a fixed filter mask and no concordance group, marked by -1.
            /// </summary>
            public QuestBuilder Param(uint type, uint filters)
            {
                return Param(type, filters, -1);
            }

            /// <summary>
            /// Records one parameter. The order of calls sets the placeholder numbers, so the first
            /// Param fills {0}.
            /// </summary>
            public QuestBuilder Param(uint type, uint filters, int concordanceGroup)
            {
                m_param_count++;
                this.m_types.Add(type);
                this.m_filters.Add(filters);
                this.m_concordanceFilters.Add(concordanceGroup);
                return this;
            }

            /// <summary>
            /// Draws one value per concordance group, then one word per parameter, then a verb.
            /// Parameter i's filter is its own mask OR its group's drawn value. The resulting words
            /// are the format arguments for both the title and the description, so {i} is the same
            /// word in both.
            /// </summary>
            public Quest Execute(int rank, Trait trait)
            {
                var words = new List<string>();
                var concordances = new List<uint>();

                // All groups are drawn before any word, so every parameter in a group sees the
                // same value. For example, group (1, 2) drawn as 2 makes each member add bit 2.
                foreach (var group in this.m_concordanceGroups)
                {
                    concordances.Add(group[m_random.Range(0, group.Length)]);
                }

                // Parameters are drawn in registration order, so index i in words matches
                // placeholder {i}.
                for (int i = 0; i < this.m_param_count; i++)
                {
                    var type = this.m_types[i];
                    var filter = this.m_filters[i];

                    // A negative value means no group; the shorter Param overloads pass -1.
                    if (this.m_concordanceFilters[i] >= 0)
                    {
                        // The OR adds the group bit to the fixed mask, so POOR with drawn value 2
                        // asks for words that have both POOR and bit 2.
                        filter |= concordances[this.m_concordanceFilters[i]];
                    }

                    // A missing list yields an empty string here. The word array therefore always
                    // has m_param_count entries, and placeholder indices below that count never
                    // fail.
                    words.Add(m_wordPicker.Pick(type, filter));
                }

                // A string[] is passed as the params object[] argument of string.Format, so each
                // word becomes its own argument {0}, {1} and so on, not one array argument.
                var wordParams = words.ToArray();

                // The verb is drawn after all the words, so adding a parameter changes which
                // random value the verb choice receives.
                var verb = this.m_verbs[m_random.Range(0, this.m_verbs.Length)];
                // The title gets the bare verb: {V} as registered and {v} in lower case. These
                // replacements run before formatting, so these braces never reach string.Format.
                var name = this.m_name.Replace("{V}", verb).Replace("{v}", verb.ToLower());
                try
                {
                    // CustomStringFormat interprets specifiers such as :T and :L. If formatting
                    // throws, for example for a placeholder index beyond the word count, the empty
                    // catch keeps the verb-substituted title with its raw placeholders.
                    name = string.Format(new CustomStringFormat(), name, wordParams);
                }
                catch { }

                // The description wraps each verb in markup, so Steal becomes [c40000]Steal[-] and
                // the lower-case form is wrapped the same way.
                var description = this.m_desc.
                    Replace("{V}", string.Format("[c40000]{0}[-]", verb)).
                    Replace("{v}", string.Format("[c40000]{0}[-]", verb.ToLower()));
                try
                {
                    // Same fallback as the title: a format failure leaves the description with its
                    // verb markup but with unformatted placeholders.
                    description = string.Format(new CustomStringFormat(), description, wordParams);
                }
                catch { }

                // The verb is passed on separately, as drawn, with its registered capitalization.
                return new Quest(rank, name, description, verb, trait);
            }
        }
    }
}
