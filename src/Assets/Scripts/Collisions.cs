/*
 * Resolves movement against the filled tiles of one tk2d tile map layer, read from
 * MainGameScript2.TileMap and MainGameScript2.platfIntGlobal. For each axis with nonzero velocity,
 * CheckCollisionWallsGeneral finds the tiles the leading edge sweeps this frame and widens the
 * collision rect by the frame's displacement. It then asks checkThisTilesGeneral for the first
 * filled tile overlapping it, and on a hit snaps position, zeroes velocity and updates Grounded.
 * The horizontal pass runs first, so the vertical tile range uses any X correction already
 * applied. collisionShot only reports hits, and CompareRelativePosition is the distance-window
 * test behind Character's CRP helpers.
 */
using System;
using UnityEngine;

namespace Assets.Scripts
{
    public static class Collisions
    {
        /// <summary>
        /// Tile edge length in world units: tile (x, y) covers x·16 to x·16+16 horizontally and
        /// y·16 to y·16+16 vertically.
        /// </summary>
        const int TILED_SIZE = 16;

        /// <summary>
        /// Scans columns startX..finalX and, within each, rows startY..finalY, both inclusive.
        /// Returns the coordinates of the first filled tile (GetTile not -1) whose 16-unit square
        /// overlaps collidingRect, taking the lowest column first, then the lowest row. Returns
        /// (-1, -1) when nothing overlaps, including when a start exceeds its final and the loops
        /// never run.
        /// </summary>
        public static Vector2 checkThisTilesGeneral(tk2dTileMap layerTiles, int startX, int finalX, int startY, int finalY, Rect collidingRect, float deltaTime, int layer)
        {
            for (int curX = startX; curX <= finalX; ++curX)
            {
                for (int curY = startY; curY <= finalY; ++curY)
                {
                    int tile = layerTiles.GetTile(curX, curY, layer);
                    if (tile != -1) //tile is created
                    {
                        Rect rect = new Rect()
                        {
                            x = curX * TILED_SIZE,
                            y = curY * TILED_SIZE,
                            width = TILED_SIZE,
                            height = TILED_SIZE,
                        };

                        if (collidingRect.Overlaps(rect)) //the character overlaps with the rect
                        {
                            return new Vector2(curX, curY);
                        }
                    }
                }
            }
            return new Vector2(-1, -1);
        }

        /// <summary>
        /// Returns four flags: [0] hit moving right, [1] hit moving left, [2] hit moving up, [3]
        /// hit moving down. An axis with zero velocity is skipped, leaving its position, velocity
        /// and Grounded unchanged. Shots are never repositioned; on a hit their horizontal velocity
        /// is zeroed but their vertical velocity is kept.
        /// </summary>
        public static bool[] CheckCollisionWallsGeneral(float deltaTime, Character character)
        {
            tk2dTileMap layerTiles = MainGameScript2.TileMap;
            bool[] hasCollided = new bool[4];
            int platfInt = MainGameScript2.platfIntGlobal;
            int startX = 0, finalX = 0, startY = 0, finalY = 0;

            if (character.VelocityX > 0)
            {
                
                if (!character.UseNotCenteredShot)
                {
                    // Rightward: columns run from the one holding the right edge now to the one
                    // holding it after this frame's move. Rows span the height inset 2 units at
                    // top and bottom, so tiles the character stands on or touches above are not
                    // taken as walls. Example: PositionX 100, Width 20, VelocityX 120, deltaTime
                    // 0.1 puts the right edge at 110 (column 6) and then 122 (column 7), so
                    // columns 6 to 7 are scanned.
                    startX = (int)(Mathf.Floor(
                       (character.PositionX + character.Width / 2) / TILED_SIZE));
                    finalX = (int)(Mathf.Floor(
                    (character.PositionX + character.Width / 2 + character.VelocityX * deltaTime) / TILED_SIZE));
                    startY = (int)(Mathf.Floor(
                    (character.PositionY - character.Height / 2 + 2) / TILED_SIZE));
                    finalY = (int)(Mathf.Floor(
                    (character.PositionY + character.Height / 2 - 2) / TILED_SIZE));
                }
                else
                {
                    CalculateTilesForPositiveX(deltaTime, character, out startX, out finalX,
                        out startY, out finalY);
                }
                // The rect grows to the right by the frame's displacement, so tiles reached during
                // this frame count as overlapping.
                Rect copy = new Rect(character.GetRect2().x,
                    character.GetRect2().y,
                    character.GetRect2().width + character.VelocityX * deltaTime,
                    character.GetRect2().height);
                Vector2 tileCollision = checkThisTilesGeneral(layerTiles, startX, finalX, startY, finalY, copy, deltaTime, platfInt);
                if (tileCollision != new Vector2(-1, -1))
                {
                    // A Player's right edge is put exactly on the tile's left boundary, while
                    // other non-shot characters sit 1 unit further right. Example: column 7 with
                    // Width 20 places a Player at 102 and others at 103.
                    if (character is Player)
                    {
                        character.PositionX = (tileCollision.x * TILED_SIZE -
                            character.Width / 2);
                    }                    
                    else if (!(character is Shot))
                    {
                        character.PositionX = (tileCollision.x * TILED_SIZE -
                        character.Width / 2) + 1;
                    }
                    character.VelocityX = 0;
                    hasCollided[0] = true;
                }
            }
            else if (character.VelocityX < 0)
            {
                if (!character.UseNotCenteredShot)
                {
                    // Leftward: columns run from the one the left edge reaches after moving to the
                    // one holding it now, with the same 2-unit row inset.
                    startX = (int)(Mathf.Floor(
                        (character.PositionX - character.Width / 2 + character.VelocityX * deltaTime) / TILED_SIZE));
                    finalX = (int)(Mathf.Floor(
                        (character.PositionX - character.Width / 2) / TILED_SIZE));
                    startY = (int)(Mathf.Floor(
                        (character.PositionY - character.Height / 2 + 2) / TILED_SIZE));
                    finalY = (int)(Mathf.Floor(
                        (character.PositionY + character.Height / 2 - 2) / TILED_SIZE));
                }
                else
                {
                    CalculateTilesForNegativeX(deltaTime, character, out startX, out finalX,
                        out startY, out finalY);
                }
                // Shifting x left by the displacement and widening by the same amount (VelocityX
                // is negative) covers the swept area on the left.
                Rect copy = new Rect(character.GetRect2().x + character.VelocityX * deltaTime,
                    character.GetRect2().y,
                    character.GetRect2().width - character.VelocityX * deltaTime,
                    character.GetRect2().height);

                Vector2 tileCollision = checkThisTilesGeneral(layerTiles, startX, finalX, startY, finalY, copy, deltaTime, platfInt);
                if (tileCollision != new Vector2(-1, -1))
                {
                    if (character is Player)
                    {
                        // The left edge is placed 2 units inside the tile's right boundary.
                        // Example: column 3 with Width 20 gives 48 + 16 + 10 - 2 = 72, a left edge
                        // of 62 against the boundary at 64.
                        character.PositionX = (tileCollision.x * TILED_SIZE + TILED_SIZE +
                            character.Width / 2 - 2);
                        character.VelocityX = 0;
                    }
                    else if (!(character is Shot))
                    {
                        character.PositionX = (tileCollision.x * TILED_SIZE + TILED_SIZE +
                            character.Width / 2 - 2);
                        character.VelocityX = 0;
                    }
                    character.VelocityX = 0; hasCollided[1] = true;
                }
            }

            if (character.VelocityY > 0)
            {
                if (!character.UseNotCenteredShot)
                {
                    // Vertical passes cover columns from the left edge to half a unit short of the
                    // right edge, so an edge exactly on a tile boundary does not pull in the next
                    // column. Example: PositionX 40 with Width 16 puts the left edge at 32 (column
                    // 2), and 40 + 7.5 = 47.5 stays in column 2, where 48 would reach column 3.
                    startX = (int)(Mathf.Floor(
                        (character.PositionX - character.Width / 2) / TILED_SIZE));
                    finalX = (int)(Mathf.Floor(
                        (character.PositionX + (character.Width - 1) / 2) / TILED_SIZE));
                    startY = (int)(Mathf.Floor(
                        (character.PositionY + character.Height / 2) / TILED_SIZE));
                    finalY = (int)(Mathf.Floor(
                        (character.PositionY + character.Height / 2 + character.VelocityY * deltaTime) / TILED_SIZE));
                }
                else
                {
                    CalculateTilesForPositiveY(deltaTime, character, out startX, out finalX,
                        out startY, out finalY);
                }
                // The test rect is trimmed by 2 units on the left and 4 on the right, and extended
                // upward by the displacement.
                Rect copy = new Rect(character.GetRect2().x + 2,
                    character.GetRect2().y,
                    character.GetRect2().width - 6,
                    character.GetRect2().height + character.VelocityY * deltaTime);

                Vector2 tileCollision = checkThisTilesGeneral(layerTiles, startX, finalX, startY, finalY, copy, deltaTime, platfInt);
                if (tileCollision != new Vector2(-1, -1))
                {
                    // A Player's top edge ends 1 unit inside the tile's lower boundary, while
                    // other non-shots use their own FixHeightAfterCollision.
                    if (character is Player)
                    {
                        character.PositionY = (tileCollision.y * TILED_SIZE -
                            character.Height / 2 + 1);
                        character.VelocityY = 0;
                    }
                    else if (!(character is Shot))
                    {
                        character.FixHeightAfterCollision((int)tileCollision.y);
                        character.VelocityY = 0;
                    }

                    // Hitting a tile while moving up counts as landing only under inverted
                    // gravity, where that tile is the floor.
                    if (!character.NormalGravity)
                    {
                        character.Grounded = true;
                    }
                    hasCollided[2] = true;
                }
                else
                {
                    // With no tile above, Grounded is cleared whatever the gravity direction.
                    character.Grounded = false;
                }
            }
            else if (character.VelocityY < 0)
            {
                if (!character.UseNotCenteredShot)
                {
                    startX = (int)(Mathf.Floor(
                        (character.PositionX - character.Width / 2) / TILED_SIZE));
                    finalX = (int)(Mathf.Floor(
                        (character.PositionX + (character.Width - 1) / 2) / TILED_SIZE));
                    // Downward: rows run from the one the bottom edge reaches after falling to the
                    // one holding it now.
                    startY = (int)(Mathf.Floor(
                        (character.PositionY - character.Height / 2 + character.VelocityY * deltaTime) / TILED_SIZE));
                    finalY = (int)(Mathf.Floor(
                        (character.PositionY - character.Height / 2) / TILED_SIZE));
                }
                else
                {
                    CalculateTilesForNegativeY(deltaTime, character, out startX, out finalX,
                        out startY, out finalY);
                }

                // The test rect is moved down by the frame's fall distance, with the same 2- and
                // 4-unit side trims.
                Rect copy = new Rect(character.GetRect2().x + 2,
                    character.GetRect2().y + character.VelocityY * deltaTime,
                    character.GetRect2().width - 6,
                    character.GetRect2().height + character.VelocityY * deltaTime);

                Vector2 tileCollision = checkThisTilesGeneral(layerTiles, startX, finalX, startY, finalY, copy, deltaTime, platfInt);
                if (tileCollision != new Vector2(-1, -1))
                {
                    if (character is Player)
                    {
                        // A Player's bottom edge ends 1 unit below the tile's top boundary.
                        // Example: row 4 with Height 30 gives 64 + 16 + 15 - 1 = 94, a bottom edge
                        // of 79.
                        character.PositionY = (tileCollision.y * TILED_SIZE + TILED_SIZE +
                            character.Height / 2 - 1);
                        character.VelocityY = 0;
                    }
                    else if (!(character is Shot))
                    {
                        character.FixHeightAfterCollision((int)tileCollision.y);
                        character.VelocityY = 0;
                    }

                    // Landing while falling sets Grounded only under normal gravity, and a miss
                    // clears it.
                    if (character.NormalGravity)
                    {
                        character.Grounded = true;
                    }
                    hasCollided[3] = true;
                }
                else
                {
                    character.Grounded = false;
                }
            }

            return hasCollided;
        }

        /// <summary>
        /// Compares the two centres, PositionX and PositionY, not the collision rects.
        /// </summary>
        public static bool CRPBetweenChars(Character char1, Character char2, float distX, float distY, bool smaller)
        {
            return CompareRelativePosition(char1.PositionX, char1.PositionY, char2.PositionX, char2.PositionY,
                distX, distY, smaller);
        }

        /// <summary>
        /// With smaller true, returns whether the points are strictly closer than distX
        /// horizontally and distY vertically; with smaller false, whether they are strictly farther
        /// on at least one axis. Example with limits 432 and 240: offsets (400, 250) give false for
        /// smaller and true otherwise. An offset exactly equal to one limit, with the other axis
        /// inside, returns false in both modes.
        /// </summary>
        public static bool CompareRelativePosition(float char1PosX, float char1PosY, float char2PosX, float char2PosY,
            float distX, float distY, bool smaller)
        {
            if (smaller)
            {
                return Math.Abs(char1PosX - char2PosX) < distX && Math.Abs(char1PosY - char2PosY) < distY;
            }
            else
            {
                return Math.Abs(char1PosX - char2PosX) > distX || Math.Abs(char1PosY - char2PosY) > distY;
            }            
        }

        /// <summary>
        /// For characters with UseNotCenteredShot, these four helpers build their ranges from the
        /// sprite bounds: the bounds centre is added to the position as an offset, and the bounds
        /// size replaces Width and Height. This one spans the columns under the bounds and the rows
        /// from the bottom edge after falling up to the bottom edge now.
        /// </summary>
        private static void CalculateTilesForNegativeY(float deltaTime, Character character,
            out int startX, out int finalX,
            out int startY, out int finalY)
        {
            float width = character.Animator.Sprite.GetBounds().size.x;
            float height = character.Animator.Sprite.GetBounds().size.y;
            startX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x - width / 2) / TILED_SIZE));
            finalX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x + (width - 1) / 2) / TILED_SIZE));
            startY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y - height / 2 + character.VelocityY * deltaTime) / TILED_SIZE));
            finalY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y - height / 2) / TILED_SIZE));
        }

        /// <summary>
        /// Rows run from the bounds' top edge now to where it will be after moving up.
        /// </summary>
        private static void CalculateTilesForPositiveY(float deltaTime, Character character,
            out int startX, out int finalX,
            out int startY, out int finalY)
        {
            float width = character.Animator.Sprite.GetBounds().size.x;
            float height = character.Animator.Sprite.GetBounds().size.y;
            startX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x - width / 2) / TILED_SIZE));
            finalX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x + (width - 1) / 2) / TILED_SIZE));
            startY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y + height / 2) / TILED_SIZE));
            finalY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y + height / 2 + character.VelocityY * deltaTime) / TILED_SIZE));
        }

        /// <summary>
        /// Columns run from the bounds' left edge after moving to its current place. Rows start 2
        /// units above the bottom and reach the full top, unlike the inset on both sides in the
        /// centred case.
        /// </summary>
        private static void CalculateTilesForNegativeX(float deltaTime, Character character,
            out int startX, out int finalX,
            out int startY, out int finalY)
        {
            float width = character.Animator.Sprite.GetBounds().size.x;
            float height = character.Animator.Sprite.GetBounds().size.y;
            startX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x - width / 2 + character.VelocityX * deltaTime) / TILED_SIZE));
            finalX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x - width / 2) / TILED_SIZE));
            startY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y - height / 2 + 2) / TILED_SIZE));
            finalY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y + height / 2) / TILED_SIZE));
        }

        /// <summary>
        /// Mirrors the negative-X helper for the right edge of the bounds.
        /// </summary>
        private static void CalculateTilesForPositiveX(float deltaTime, Character character,
            out int startX, out int finalX,
            out int startY, out int finalY)
        {
            float width = character.Animator.Sprite.GetBounds().size.x;
            float height = character.Animator.Sprite.GetBounds().size.y;

            startX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x + width / 2) / TILED_SIZE));
            finalX = (int)(Mathf.Floor(
                (character.PositionX + character.Animator.Sprite.GetBounds().center.x + width / 2 + character.VelocityX * deltaTime) / TILED_SIZE));
            startY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y - height / 2 + 2) / TILED_SIZE));
            finalY = (int)(Mathf.Floor(
                (character.PositionY + character.Animator.Sprite.GetBounds().center.y + height / 2) / TILED_SIZE));
        }

        /// <summary>
        /// Returns true when a shot would enter a filled tile this frame, and changes nothing on
        /// the shot, leaving the reaction to the caller. It tests only the leading column for
        /// horizontal travel, then only the leading row for vertical travel. The shot is sized from
        /// its sprite bounds, ignoring their centre offset, and the int casts truncate toward zero.
        /// </summary>
        public static bool collisionShot(Shot shot, float deltaTime)
        {
            tk2dTileMap layerTiles = MainGameScript2.TileMap;
            float width = shot.Animator.Sprite.GetBounds().size.x;
            float height = shot.Animator.Sprite.GetBounds().size.y;

            //do horizontal
            int platfInt = MainGameScript2.platfIntGlobal;
            int startX, finalX, startY = (int)((shot.PositionY - height / 2) / TILED_SIZE),
                finalY = (int)((shot.PositionY + height / 2) / TILED_SIZE);
            if (shot.VelocityX > 0)
            {
                // The leading column holds the front edge after this frame's move, and a VelocityX
                // of 0 takes the left-edge branch. Example: PositionX 100, VelocityX 200,
                // deltaTime 0.05 and width 8 give (100 + 10 + 4) / 16 = 7.125, column 7.
                startX = finalX = (int)((shot.PositionX + shot.VelocityX * deltaTime + width / 2) / TILED_SIZE);
            }
            else
            {
                startX = finalX = (int)((shot.PositionX + shot.VelocityX * deltaTime - width / 2) / TILED_SIZE);
            }             

            Rect copy = new Rect(shot.GetRect2().x + shot.VelocityX * deltaTime,
                    shot.GetRect2().y,
                    shot.GetRect2().width + shot.VelocityX * deltaTime,
                    shot.GetRect2().height);
            Vector2 tileCollision = checkThisTilesGeneral(layerTiles, startX, finalX, startY, finalY, copy, deltaTime, platfInt);
            if (tileCollision != new Vector2(-1, -1))
            {
                return true;
            }

            //vertical
            if (shot.VelocityY < 0)
            {
                // The vertical test uses only the row holding the leading edge after the move, and
                // a VelocityY of 0 tests the top edge.
                startY = finalY = (int)((shot.PositionY + shot.VelocityY * deltaTime - height / 2) / TILED_SIZE);
            }
            else
            {
                startY = finalY = (int)((shot.PositionY + shot.VelocityY * deltaTime + height / 2) / TILED_SIZE);
            }
            startX = (int)((shot.PositionX - width / 2) / TILED_SIZE);
            finalX = (int)((shot.PositionX + width / 2) / TILED_SIZE);

            copy = new Rect(shot.GetRect2().x,
                    shot.GetRect2().y + shot.VelocityY * deltaTime,
                    shot.GetRect2().width,
                    shot.GetRect2().height);
            tileCollision = checkThisTilesGeneral(layerTiles, startX, finalX, startY, finalY, copy, deltaTime, platfInt);
            if (tileCollision != new Vector2(-1, -1))
            {
                return true;
            }
            return false;
        }
    }
}
