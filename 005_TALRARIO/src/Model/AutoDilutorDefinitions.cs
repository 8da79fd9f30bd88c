/*
 * Maps every AutoDilutorCommand value to an AutoDilutorCommandInfo that pairs the command text,
 * ending in a carriage return, with a minimum and maximum receive length in bytes. The table is
 * static and built once, when the class is first used, so callers read entries by key without
 * creating an instance. The nested enums name syringe and valve error codes, syringe move kinds
 * and valve positions, and are reached through the outer class name, for example
 * AutoDilutorDefinitions.SyringeMove.
 */
using System.Collections.Generic;

namespace TALRARIO.Model
{
  public class  AutoDilutorDefinitions
  {
    /// <summary>
    /// Holds no state, since all the data lives in the static dictionary.
    /// </summary>
    public AutoDilutorDefinitions()
    {

    }

   /// <summary>
   /// Has exactly one entry per AutoDilutorCommand member, so the indexer succeeds for any member.
   /// A new enum member with no entry here throws KeyNotFoundException on lookup. The collection
   /// initializer calls Add, so a repeated key throws while the type initializes. Readonly only
   /// fixes the reference, so entries can still be added or replaced at run time, and every user
   /// sees that change. Strings holding {0} or {1} are composite format templates. The syringe
   /// position setters need two arguments when formatted, and SET_DIGITAL_OUT and CUSTOM_COMMAND
   /// need one.
   /// </summary>
   public static readonly Dictionary<AutoDilutorCommand, AutoDilutorCommandInfo> DilutorCommands = new Dictionary<AutoDilutorCommand, AutoDilutorCommandInfo>
        {
            { AutoDilutorCommand.AUTO_ADDRESS, new AutoDilutorCommandInfo(AutoDilutorCommand.AUTO_ADDRESS, "1a\r", 3) },
            { AutoDilutorCommand.INITIALIZE_INSTRUMENT, new AutoDilutorCommandInfo(AutoDilutorCommand.INITIALIZE_INSTRUMENT, "aXR\r", 2) },
            { AutoDilutorCommand.EXECUTE_BUFFER, new AutoDilutorCommandInfo(AutoDilutorCommand.EXECUTE_BUFFER, "aR\r", 2) },
            { AutoDilutorCommand.HALT, new AutoDilutorCommandInfo(AutoDilutorCommand.HALT, "aK\r", 2) },
            { AutoDilutorCommand.RESUME, new AutoDilutorCommandInfo(AutoDilutorCommand.RESUME, "a$\r", 2) },
            { AutoDilutorCommand.CLEAR_BUFFER, new AutoDilutorCommandInfo(AutoDilutorCommand.CLEAR_BUFFER, "aV\r", 2) },
            { AutoDilutorCommand.RESET, new AutoDilutorCommandInfo(AutoDilutorCommand.RESET, "a!\r", 2) },
            { AutoDilutorCommand.TIMER_STATUS, new AutoDilutorCommandInfo(
                AutoDilutorCommand.TIMER_STATUS, "aE3R\r", 3) },
            { AutoDilutorCommand.SET_VALVE_OUT, new AutoDilutorCommandInfo(AutoDilutorCommand.SET_VALVE_OUT, "aOR\r", 2) },
            { AutoDilutorCommand.SET_VALVE_IN, new AutoDilutorCommandInfo(AutoDilutorCommand.SET_VALVE_IN, "aIR\r", 2) },
            { AutoDilutorCommand.SET_DIGITAL_OUT, new AutoDilutorCommandInfo(AutoDilutorCommand.SET_DIGITAL_OUT, "a>D{0}R\r", 2) },
            { AutoDilutorCommand.SET_DIGITAL_IN, new AutoDilutorCommandInfo(AutoDilutorCommand.SET_DIGITAL_IN, "a<DR\r", 4) },
            { AutoDilutorCommand.GET_LEFT_SYRINGE_POSITION, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_LEFT_SYRINGE_POSITION, "aBYQPR\r", 3, 7) },
            { AutoDilutorCommand.GET_RIGHT_SYRINGE_POSITION, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_RIGHT_SYRINGE_POSITION, "aCYQPR\r", 3, 7) },
            { AutoDilutorCommand.GET_VALVE_POSITION, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_VALVE_POSITION, "aBLQPR\r", 3, 4) },
            { AutoDilutorCommand.GET_ERROR_STATUS, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_ERROR_STATUS, "aE2R\r", 6) },
            { AutoDilutorCommand.POLL_BUFFER, new AutoDilutorCommandInfo(AutoDilutorCommand.POLL_BUFFER, "aFR\r", 3) },
            { AutoDilutorCommand.POLL_SYRINGE_ERROR, new AutoDilutorCommandInfo(AutoDilutorCommand.POLL_SYRINGE_ERROR, "aZR\r", 3) },
            { AutoDilutorCommand.POLL_VALVE_ERROR, new AutoDilutorCommandInfo(AutoDilutorCommand.POLL_VALVE_ERROR, "aGR\r", 3) },
            { AutoDilutorCommand.POLL_CONFIG, new AutoDilutorCommandInfo(AutoDilutorCommand.POLL_CONFIG, "aHR\r", 3) },
            { AutoDilutorCommand.POLL_HAND_PROBE_SWITCH, new AutoDilutorCommandInfo(AutoDilutorCommand.POLL_HAND_PROBE_SWITCH, "aQR\r", 3) },
            { AutoDilutorCommand.GET_STATUS, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_STATUS, "aE1R\r", 3) },
            { AutoDilutorCommand.GET_BUSY_STATUS, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_BUSY_STATUS, "aT1R\r", 3) },
            { AutoDilutorCommand.GET_BUSY_STATUS_TIMER, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_BUSY_STATUS_TIMER, "aT2R\r", 3) },
            { AutoDilutorCommand.GET_FIRMWARE_VERSION, new AutoDilutorCommandInfo(AutoDilutorCommand.GET_FIRMWARE_VERSION, "aUR\r", 11) },
            { AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_DOWN,new AutoDilutorCommandInfo(AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_DOWN,"aCP{0}S{1}R\r",2) },
            { AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_UP,new AutoDilutorCommandInfo(AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_UP,"aCD{0}S{1}R\r",2) },
            { AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_ABSOLUTE,new AutoDilutorCommandInfo(AutoDilutorCommand.SET_RIGHT_SYRINGE_POSITION_ABSOLUTE,"aCM{0}S{1}R\r",2) },
            { AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_DOWN,new AutoDilutorCommandInfo(AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_DOWN,"aBP{0}S{1}R\r",2) },
            { AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_UP,new AutoDilutorCommandInfo(AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_UP,"aBD{0}S{1}R\r",2) },
            { AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_ABSOLUTE,new AutoDilutorCommandInfo(AutoDilutorCommand.SET_LEFT_SYRINGE_POSITION_ABSOLUTE,"aBM{0}S{1}R\r",2) },
            { AutoDilutorCommand.CUSTOM_COMMAND, new AutoDilutorCommandInfo(AutoDilutorCommand.CUSTOM_COMMAND, "a{0}\r", 2) }

    };

    //CommandType is the name, comand is the string for the command, Min bytes is for the serial port recieved
    public class AutoDilutorCommandInfo
    {
      /// <summary>
      /// A maximum of 0, the default, makes the maximum copy the minimum. HALT passes 2 and gets 2
      /// and 2, while GET_VALVE_POSITION passes 3 and 4 and keeps that range. An explicit 0 can't
      /// be told apart from the default, and nothing stops a maximum below the minimum.
      /// </summary>
      public AutoDilutorCommandInfo(AutoDilutorCommand type, string command, int minimumReceiveBytes, int maximumReceiveBytes = 0)
      {
        CommandType = type;
        Command = command;
        MinimumReceiveBytes = minimumReceiveBytes;
        if (maximumReceiveBytes == 0)
        {
          MaximumReceiveBytes = minimumReceiveBytes;
        }
        else
        {
          MaximumReceiveBytes = maximumReceiveBytes;
        }

      }
      /// <summary>
      /// The setters are private and the shown class assigns them only in the constructor, so each
      /// info object keeps its values once built.
      /// </summary>
      public AutoDilutorCommand CommandType { get; private set; }
      public string Command { get; private set; }

      public int MinimumReceiveBytes { get; private set; }
      public int MaximumReceiveBytes { get; private set; }
    }


    /// <summary>
    /// Members take implicit values from 0 in declaration order, which differs from the
    /// dictionary's order. Lookups go by member, so inserting a member shifts the integer value of
    /// every later one without breaking the table.
    /// </summary>
    public enum AutoDilutorCommand
    {
      AUTO_ADDRESS,
      INITIALIZE_INSTRUMENT,
      EXECUTE_BUFFER,
      HALT,
      RESUME,
      CLEAR_BUFFER,
      RESET,
      TIMER_STATUS,
      SET_VALVE_OUT,
      SET_VALVE_IN,
      SET_DIGITAL_OUT,
      SET_DIGITAL_IN,
      GET_VALVE_POSITION,
      GET_ERROR_STATUS,
      POLL_BUFFER,
      POLL_SYRINGE_ERROR,
      POLL_VALVE_ERROR,
      POLL_CONFIG,
      POLL_HAND_PROBE_SWITCH,
      GET_STATUS,
      GET_BUSY_STATUS,
      GET_BUSY_STATUS_TIMER,
      GET_FIRMWARE_VERSION,
      GET_LEFT_SYRINGE_POSITION,
      GET_RIGHT_SYRINGE_POSITION,
      SET_RIGHT_SYRINGE_POSITION_DOWN,
      SET_RIGHT_SYRINGE_POSITION_UP,
      SET_RIGHT_SYRINGE_POSITION_ABSOLUTE,
      SET_LEFT_SYRINGE_POSITION_DOWN,
      SET_LEFT_SYRINGE_POSITION_UP,
      SET_LEFT_SYRINGE_POSITION_ABSOLUTE,
      CUSTOM_COMMAND
    };

    /// <summary>
    /// The values are fixed from 0 to 8, so a numeric code cast to this enum keeps its name if
    /// members are reordered. A code outside 0 to 8 casts to an unnamed value.
    /// </summary>
    public enum SyringeError
    {
      SYRINGE_NOT_INITIALIZED = 0,
      SYRINGE_INITIALIZATION_ERROR = 1,
      SYRINGE_OVERLOAD_ERROR = 2,
      SYRINGE_STROKE_TOO_LARGE = 3,
      SYRINGE_DOES_NOT_EXIST=4,
      VALVE_NOT_INITIALIZED = 5,
      VALVE_INITIALIZATION_ERROR = 6,
      VALVE_OVERLOAD_ERROR = 7,
      VALVE_DOES_NOT_ESIST=8
    }

    /// <summary>
    /// By implicit numbering, Pickup is 0, Dispense is 1 and Absolute is 2.
    /// </summary>
    public enum SyringeMove
    {
      Pickup, Dispense, Absolute
    }

    /// <summary>
    /// INPUT is 0 and OUTPUT is 1 by implicit numbering.
    /// </summary>
    public enum VALVEPOSITION
    {
      INPUT, OUTPUT
    }

  }

}
