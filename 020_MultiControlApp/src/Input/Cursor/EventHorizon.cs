/*
 * Keeps the last area direction and position while a record is valid. Employ sets both and marks
 * the record valid; Expire clears it.
 */
using MultiControlApp.Common;
using Tizen.NUI;

namespace MultiControlApp.Input.Cursor
{
    class EventHorizon
    {
        public bool isValid = false;
        public AreaDirection lastDirection;
        public Position2D lastPosition = new Position2D();
        public void Employ(AreaDirection direction, Position2D position)
        {
            Logger.Info("");
            isValid = true;
            lastDirection = direction;
            // Employ takes ownership of the given position and disposes the one it replaces.
            lastPosition?.Dispose();
            lastPosition = position;
        }
        public void Expire()
        {
            Logger.Info("");
            isValid = false;
            lastPosition.Dispose();
            lastDirection = AreaDirection.Left;
        }
    }
}
