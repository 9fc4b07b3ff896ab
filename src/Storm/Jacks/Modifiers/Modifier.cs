/*
 * Abstract base for round modifiers. Every hook has a no-op or false default, so a subclass
 * overrides only the game-stage events it reacts to and callers can invoke any hook on any
 * modifier. An Enabled flag starts true and lets subclasses act once and then switch themselves
 * off. Equality goes by runtime type, so lists treat two instances of one subclass as the same
 * modifier. Two static factories turn a ModifierType value into instances.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

using Storm.Jacks.Common.Modifiers;

using Logger = Storm.Jacks.Logging.LoggingUtils;

namespace Storm.Jacks.Modifiers
{
    /// <summary>
    /// Modifier class which describes the possible in-game modifiers. Currently supports:
    /// 
    /// Code-01 big jacks
    /// Code-02 bomb
    /// Code-03 earthquake
    /// Code-04 free catch
    /// Code-05 freeze
    /// Code-06 wacky ball
    /// 
    /// Each modifier is configured to perform their functions at different points throughout
    /// the game cycle. The overriden functions are:
    /// 
    /// Event-01 Jack Creation (ModifyJack)
    /// Event-02 1-time per thrown-away jack/round (PerformOneTimePerThrowEvent, PerformOneTimePerRoundEvent)
    /// Event-03 Bomb-creation event (ShouldModifierSpawnObjects)
    /// Event-04 Ball impact event (PerformBallBounceEvent)
    /// Event-05 Top of throw in air space (FreezeModifier only) (PerformTopOfThrowEvent)
    /// Event-06 Catch event (PerformCatchEvent)
    /// Event-07 Miss catch event (ShouldSaveMissedCatch)
    /// </summary>
    public abstract class Modifier : IEquatable<Modifier>
    {
        public Modifier()
        {
            // FreeCatchModifier and WackyBallModifier clear this after their single use, so each
            // new instance gets one use.
            Enabled = true;
        }

        #region Modifier Definitions

        public virtual ModifierType ModType
        {
            get { return ModifierType.none; }
        }

        public virtual String Name
        {
            get { return "None"; }
        }

        /// <summary>
        /// Protected, so only a subclass can read or clear it.
        /// </summary>
        protected bool Enabled { get; set; }

        public virtual short Cost
        {
            get { return 0; }
        }
        #endregion

        #region Jacks to be implemented by child classes
        /// <summary>
        /// Default false, so a miss stands unless a subclass such as FreeCatchModifier overrides
        /// this.
        /// </summary>
        public virtual bool ShouldSaveMissedCatch(MonoBehaviour behaviour)
        {
            return false;
        }
        #endregion

        #region Jacks with logic for the different game stages

        public virtual void ModifyJack(MonoBehaviour behaviour, Transform jack)
        { }

        public virtual void PerformOneTimePerThrowEvent(MonoBehaviour behaviour)
        { }

        public virtual void PerformOneTimePerRoundEvent(MonoBehaviour behaviour)
        { }

        public virtual void PerformBallBounceEvent(MonoBehaviour behaviour, GameObject ball)
        { }

        public virtual void PerformTopOfThrowEvent(MonoBehaviour behaviour, GameObject freezeSprite)
        { }

        public virtual void PerformCatchEvent(MonoBehaviour behaviour, GameObject ballObject, GameObject catchObject, Camera ballCamera)
        { }

        public virtual bool ShouldSpawnAdditionalObjectsAtStart()
        {
            return false;
        }

        public virtual bool ShouldModifierSpawnObjects()
        {
            return false;
        }
        
        /// <summary>
        /// Hook with no arguments; WackyBallModifier advances its bounce state machine in it.
        /// </summary>
        public virtual void Update( )
        { }
        #endregion

        #region Default Implemenetation for IEquatable

        public bool Equals(Modifier other)
        {
            return EqualsModifier(other);
        }

        /// <summary>
        /// Accepts any object whose runtime type derives from Modifier and compares it as
        /// EqualsModifier does; null and other types give false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj != null && typeof(Modifier).IsAssignableFrom(obj.GetType()))
            {
                return EqualsModifier((Modifier)obj);
            }

            return false;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Matches on exact runtime type only and ignores Enabled, so a spent FreeCatchModifier
        /// equals a fresh one while a BombModifier never equals a FreezeModifier.
        /// </summary>
        public bool EqualsModifier(Modifier other)
        {
            return other != null && other.GetType() == GetType();
        }

        /// <summary>
        /// For a BombModifier this gives "[Modifier: ModType=bomb, Name=Bomb, Cost=70]".
        /// </summary>
        public override string ToString()
        {
            return string.Format("[Modifier: ModType={0}, Name={1}, Cost={2}]", ModType, Name, Cost);
        }
        #endregion

        #region Static Factory Methods

        /// <summary>
        /// Treats the type as bit flags and adds one instance per set flag, in the fixed order
        /// below whatever order the flags were combined in. For example, bomb | freeze gives a
        /// BombModifier then a FreezeModifier. A value with none of these flags gives an empty
        /// list.
        /// </summary>
        public static List<Modifier> CreateModifiers(ModifierType type)
        {
            var toReturn = new List<Modifier>();

            if ((type & ModifierType.big_jacks) == ModifierType.big_jacks)
                toReturn.Add(new BiggerJacksModifier());

            if ((type & ModifierType.bomb) == ModifierType.bomb)
                toReturn.Add(new BombModifier());

            if ((type & ModifierType.earthquake) == ModifierType.earthquake)
                toReturn.Add(new EarthquakeModifier());

            if ((type & ModifierType.free_catch) == ModifierType.free_catch)
                toReturn.Add(new FreeCatchModifier());

            if ((type & ModifierType.freeze) == ModifierType.freeze)
                toReturn.Add(new FreezeModifier());

            if ((type & ModifierType.wacky_ball) == ModifierType.wacky_ball)
                toReturn.Add(new WackyBallModifier());

            return toReturn;
        }

        /// <summary>
        /// Unlike CreateModifiers, this matches a single exact value, so a combined value or none
        /// reaches the default case and null is returned.
        /// </summary>
        public static Modifier Create(ModifierType type)
        {
            Modifier toReturn = null;

            switch (type)
            {
                case ModifierType.big_jacks:
                    toReturn = new BiggerJacksModifier();
                    break;
                case ModifierType.bomb:
                    toReturn = new BombModifier();
                    break;
                case ModifierType.earthquake:
                    toReturn = new EarthquakeModifier();
                    break;
                case ModifierType.free_catch:
                    toReturn = new FreeCatchModifier();
                    break;
                case ModifierType.freeze:
                    toReturn = new FreezeModifier();
                    break;
                case ModifierType.wacky_ball:
                    toReturn = new WackyBallModifier();
                    break;
                default:
                    break;
            }

            return toReturn;
        }

        #endregion
    }
}
