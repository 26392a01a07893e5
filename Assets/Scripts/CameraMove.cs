/*
 * Third-person camera for the rider's bike. Start sets per-layer cull distances and snaps the
 * camera behind the player. Each LateUpdate then follows at a fixed pitch and distance with a
 * smoothed yaw, or, while the bike is crashed, rides as a child of its animation transform.
 */
using UnityEngine;

public class CameraMove : BaseBehaviour
{
    public float smooth = 0.5f;
    public float Angle;
    public float distance = 0.1f;
    Transform target;
    float yVelocity = 0.0F;
    float xVelocity = 0.0F;
    
    Motor motor;
    bool isUpdate;
    
    void Start()
    {
        LayeredShow();
        motor=TUSingleton<MotorManager>.Singleton.userMotor.motor;
        target=motor.player;
        isUpdate=true;
        Fresh();
    }
    void LateUpdate() 
    {
        // isUpdate becomes true only after Start has found the motor and target.
        if(!isUpdate)return;
        if(motor.isCrash){
            transform.parent=motor.motorAnimTsf;
        }else{
            transform.parent=null;
            Fresh();
        }
    }
    
    void Fresh(){                
        // LerpAngle takes the short way round the 0/360 wrap; with distance 0.1 the camera sits
        // 0.1 units behind the player along its tilted facing.
        float yAngle =Mathf.LerpAngle(transform.eulerAngles.y,target.eulerAngles.y,smooth*Time.deltaTime);
        Vector3 position =target.position;
        position +=Quaternion.Euler(Angle,yAngle, 0) * new Vector3(0.0f, 0.0f, -distance);
        transform.rotation =Quaternion.Euler(Angle,yAngle,0);
        transform.position = position;
    }
    void LayeredShow()
    {
        // Layer 16 draws out to 1000 units, and each of the other 31 layers to 250.
        float[] dist=new float[32];
        for(int i=0;i<dist.Length;i++)
        {
            if(i==16)
                dist[i]=1000.0f;
            else
                dist[i]=250f;
            
        }
        
        Camera.main.layerCullDistances=dist;
    }
	
}
