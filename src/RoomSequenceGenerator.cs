using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

/// <summary>
/// Builds a random walk on a grid of room cells. visited holds the cells and dirSequence the step
/// that entered each one.
/// </summary>
public class RoomSequenceGenerator : MonoBehaviour {
    private int spawned, recursionCounter; //recursion counter is just a cheap way to stop when it doesn't work out.
    private Dir lastHorizontalDirection; //last horizontal direction performed by the sequence. a small variable to help with determining if we should loop around in level gen.
    private int totalRooms; //compared with spawned in the AddRoom recursive method.
    private int downRoomGuard; //if we are at the end of the level, we need to add to the top floor. 
    private List<Vector2> visited = new List<Vector2>();
    private List<Dir> dirSequence = new List<Dir>();
    
    public List<Dir> CreateSequence(int totalRooms) {
        this.totalRooms = totalRooms;
        recursionCounter = 0;
        downRoomGuard = 0;
        spawned = 0;
        visited.Clear();
        dirSequence.Clear();
        // Destroy is deferred until the end of the frame, so old children still exist while the
        // new sequence is built.
        foreach(Transform child in transform) { 
            UnityEngine.Object.Destroy(child.gameObject); //clean old children off :(
        }
        // The first room is already at the origin, and its direction only records which way the
        // level starts.
        Dir firstDir = UnityEngine.Random.Range(0f, 1f) < 0.5f ? Dir.R : Dir.L;
        dirSequence.Add(firstDir); 
        visited.Add(Vector2.zero);
        spawned++;
        AddRoom(firstDir);
        return recursionCounter > 128 ? CreateSequence(totalRooms) : dirSequence; //just retry if it ends!!! simple. waow.
    }

    private void AddRoom(Dir direction) {
        recursionCounter++;
        // Past the cap this call returns at once, and every call above it returns right after,
        // so the recursion unwinds before CreateSequence starts a fresh sequence.
        if (recursionCounter > 128) { //simpler and more robust! super cheap.
            return;
        }
           
        Dir lastDir = dirSequence[dirSequence.Count - 1];
        bool triedUp = lastDir == Dir.U;
        bool triedDown = lastDir == Dir.U;
        bool triedLeft = lastDir == Dir.R;
        bool triedRight = lastDir == Dir.L;
        bool addedExtra = false;
        bool foundPlace = false;
        int tries = 0;

        // The loop leaves through the break at its end or at a loop-around, the continue paths
        // that pick a new direction, or the 100-try cap.
        while (!triedLeft || !triedRight || !triedUp || !triedDown) {
            tries++;
            if (tries > 100) {
                break;
            }
            addedExtra = false;
            Vector2 newPos = visited[visited.Count - 1];
            if (direction == Dir.U) {
                triedUp = true;
                newPos.y++;
            }
            if (direction == Dir.D) {
                triedDown = true;
                newPos.y--;
            }
            if (direction == Dir.L) {
                triedLeft = true;
                newPos.x--;
            }
            if (direction == Dir.R) {
                triedRight = true;
                newPos.x++;
            }

            if (visited.Contains(newPos)) {
                direction = GetDirWithConditions();
                continue; //try again
            } else if (direction == Dir.D && lastDir != Dir.D && visited.Contains(newPos + Vector2.down)) {
                direction = GetDirWithConditions();
                continue; //same as above
            } else {
                // After an up step, horizontal moves place two cells at once, so each floor starts
                // two rooms wide.
                if (lastDir == Dir.U) { 

                    if (direction == Dir.R || direction == Dir.L) { //looping around the level, we need to check some stuff.
                        if (direction != lastHorizontalDirection) { 
                            Vector2 loopCheck = newPos;
                            loopCheck.x += (lastHorizontalDirection == Dir.R ? 2 : -2);
                            if (visited.Contains(loopCheck)) {
                                foundPlace = false;
                                break; //rolled back below, like a 2 wide failure.
                            }
                        }
                    }
                    Vector2 otherNewPos = newPos + (direction == Dir.R ? Vector2.right : Vector2.left);
                    // Both cells are added together or not at all. A failed pair leaves visited
                    // untouched.
                    if (!visited.Contains(otherNewPos)) {
                        visited.Add(newPos);
                        visited.Add(otherNewPos); //2 wide
                        dirSequence.Add(direction); dirSequence.Add(direction);
                        spawned += 2;
                        addedExtra = true;
                        foundPlace = true;
                    } else { //2 wide failure, 1 wide failure, wrong column.
                        foundPlace = false;
                    }
                   
                } else if (lastDir == Dir.D) {
                        visited.Add(newPos);
                        dirSequence.Add(direction);
                        spawned++;  
                        foundPlace = true;
                    if (direction == Dir.R || direction == Dir.L) { //branching. this branch is the bottom room, the upper is the other level branch.
                        Vector2 otherNewPos = newPos + (direction == Dir.R ? Vector2.right : Vector2.left);
                        if (!visited.Contains(otherNewPos)) {
                            visited.Add(otherNewPos);
                            dirSequence.Add(direction);
                            spawned++;
                            addedExtra = true;
                        } else { //2 wide failure, 1 wide failure, wrong column.
                            foundPlace = false;
                        }
                    }  
                } else {
                    visited.Add(newPos);
                    dirSequence.Add(direction);
                    spawned++;
                    foundPlace = true;
                }

                // Once enough rooms exist, the path must not end going up or turning down. An end
                // after two downs gets two horizontal cells to finish around the corner.
                if (visited.Count >= totalRooms && foundPlace) {
                    if (direction == Dir.U) {
                        foundPlace = false;
                    } else if (direction == Dir.D) {
                        if (lastDir != Dir.D) {
                            foundPlace = false;
                        } else { //horizontal to fill in the end around the corner
                            Vector2 otherNewPos = newPos + Vector2.left;
                            Vector2 farNewPos = newPos + Vector2.left * 2;
                            Vector2 otherNewPosAlt = newPos + Vector2.right;
                            Vector2 farNewPosAlt = newPos + Vector2.right * 2;
                            if (!visited.Contains(otherNewPos) && !visited.Contains(farNewPos)) { //right here right now! just go anywhere not visited plz. 
                                visited.Add(otherNewPos);
                                visited.Add(farNewPos);
                                dirSequence.Add(Dir.L); dirSequence.Add(Dir.L);
                                addedExtra = true;
                                foundPlace = true;
                                spawned += 2;
                            } else if (!visited.Contains(otherNewPosAlt) && !visited.Contains(farNewPosAlt)) {// try the other direction if the other is visited or something
                                visited.Add(otherNewPosAlt);
                                visited.Add(farNewPosAlt);
                                dirSequence.Add(Dir.R); dirSequence.Add(Dir.R);
                                addedExtra = true;
                                foundPlace = true;
                                spawned += 2;
                            } else { //fail case if there's no way to finish in this direction
                                foundPlace = false;
                            }
                            
                        }
                    }
                }

                break;
            }
        }

        // A failure rolls back the last entry, and the extra one too when a pair was added.
        if (foundPlace) {
            if (direction == Dir.R || direction == Dir.L) {
                lastHorizontalDirection = direction; //updated if the recursive algorithm started looping around and found a valid direction to move in.
            }
        } else {
            spawned--;
            visited.RemoveAt(visited.Count - 1);
            dirSequence.RemoveAt(dirSequence.Count - 1);
            if (addedExtra) { //if a different thing was added, need to remove it here too! :)
                spawned--;
                visited.RemoveAt(visited.Count - 1);
                dirSequence.RemoveAt(dirSequence.Count - 1);
            }
        }

        // Recursion depth grows with each placement and each failed try, bounded by the 128 check
        // above.
        if (spawned < totalRooms) { //if it's in a tight spot to continue
            direction = GetDirWithConditions();
            AddRoom(direction);
        }
    }

    private Dir GetDirWithConditions() {
        Dir direction;
        // From 0 to 0.75: below 0.3 gives R, below 0.6 gives L, and the rest gives U. The first
        // steps never go down.
        if (dirSequence.Count < 3) {
            direction = Dir.U;
            float value = UnityEngine.Random.Range(0f, 0.75f);
            if (value < 0.3f) {
                direction = Dir.R;
            } else if (value < 0.6f) {
                direction = Dir.L;
            }
        } else if (dirSequence[dirSequence.Count-1] == Dir.D) {
            if ((dirSequence[dirSequence.Count-2] == Dir.D)) { // two downs in a row - horizontal must be next.
                direction = UnityEngine.Random.Range(0f, 1f) < 0.5f ? Dir.R : Dir.L;
            } else { // this down is preceeded by vertical.
                direction = Dir.D; //if we are at a point of turning, definitely a greater chance to go down so we don't just pinball up@@@@
            }
        } else {
            direction = Dir.U;
            // Thresholds checked in order, each overriding the last: below 0.32 gives R, below
            // 0.64 gives L, below 0.8 gives D, else U.
            float value = UnityEngine.Random.Range(0f, 1f);
            if (value < 0.8f) {
                direction = Dir.D;
            } 
            if (value < 0.64f) {
                direction = Dir.L;
            }
            if (value < 0.32f) {
                direction = Dir.R;
            }
        }
       
        // A room entered going up is always followed by a horizontal move, whatever was chosen
        // above.
        if (dirSequence[dirSequence.Count - 1] == Dir.U) {
            direction = UnityEngine.Random.Range(0f, 1f) < 0.5f ? Dir.R : Dir.L;
        }

        return direction;
    }

    public void DrawLevelPath(int roomWidth, int roomHeight) {
     /*   draw the visited path */
        Vector2 upOffset = Vector2.up * 0.01f; //avoid z fighting
        for(int i = 1; i < visited.Count; i++){
            Vector2 item1 = visited[i-1];
            Vector2 item2 = visited[i];
            item1.x *= roomWidth; item1.y *= roomHeight;
            item2.x *= roomWidth; item2.y *= roomHeight;
            // Shifts each point half a room toward the first direction, so the lines run through
            // the room centres.
            item1 += (dirSequence[0] == Dir.L ? -1 : 1) * Vector2.right * roomWidth * 0.5f;
            item2 += (dirSequence[0] == Dir.L ? -1 : 1) * Vector2.right * roomWidth * 0.5f;
            Debug.DrawLine(item1, item2, Color.magenta, 5f);
            Debug.DrawLine(item1 + upOffset, item2 + upOffset, Color.magenta, 5f);
        }
    }
}
