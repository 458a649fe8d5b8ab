/*
 * Jump sets an upward speed and fires OnJumpAction; each Update applies gravity and moves the
 * object until it is back at the height the jump began from, then fires OnLandingAction.
 */
using System;
using UnityEngine;

namespace Neolttwigi
{
    public class PlayerController : MonoBehaviour
    {
        public Action OnJumpAction; //점프할 때 호출
        public Action OnLandingAction; //착지할 때 호출
        public bool isJumping;

        public float jumpSpeedPerPower = 0.05f; //파워 100이면 초속 5
        public float gravity = 10f; //파워 100 점프는 약 1초 동안 공중에

        private float velocity;
        private float groundY; //점프를 시작한 높이

        public void Jump(float power) //power 0 ~ 100
        {
            // A jump started in mid-air keeps the first ground height and only resets the speed.
            if (!isJumping)
                groundY = transform.position.y;
            isJumping = true;
            // Example: power 100 gives a speed of 5 per second; gravity 10 takes that to zero in
            // 0.5 s, and the fall takes as long again, so the jump lasts about 1 s.
            velocity = power * jumpSpeedPerPower;
            OnJumpAction?.Invoke();
        }

        private void Update()
        {
            if (!isJumping)
                return;

            velocity -= gravity * Time.deltaTime;
            Vector3 position = transform.position;
            position.y += velocity * Time.deltaTime;
            if (position.y <= groundY) //착지
            {
                position.y = groundY;
                isJumping = false;
            }
            transform.position = position;

            if (!isJumping)
                OnLandingAction?.Invoke();
        }
    }
}
