namespace Braritor.Data
{
    /// <summary>
    /// 드라이버 명령어
    /// </summary>
    public enum IODriverCommands : byte
    {
        /// <summary>
        /// 없음
        /// </summary>
        None = 0x00,

        /// <summary>
        /// 확인하기
        /// Sync - DlgIODriverTableITab, PlantManagerForm
        /// </summary>
        Sync = 0x01,

        /// <summary>
        /// 변경된 태그값 처리하기
        /// Change - PlantManagerForm, NodeForm
        /// </summary>
        Change = 0x02,

        /// <summary>
        /// 모든 태그값 갱신하기
        /// Update - DlgIODriverTableITab, PlantManagerForm, NodeForm
        /// </summary>
        Update = 0x03,

        /// <summary>
        /// 변경된 태그값을 명령어와 함께 처리하기
        /// </summary>
        ChangeEx = 0x04,

        /// <summary>
        /// 모든 태그값을 명령어와 함께 갱신하기
        /// UpdateEx - DlgIODriverTableITab
        /// </summary>
        UpdateEx = 0x05,

        /// <summary>
        /// 변경된 태그값 처리하기
        /// Change2 - PlantManagerForm
        /// </summary>
        Change2 = 0x12,

        /// <summary>
        /// 모든 태그값 갱신하기
        /// Update2 - DlgIODriverTableITab, PlantManagerForm, NodeForm
        /// </summary>
        Update2 = 0x13,

        /// <summary>
        /// 날씨 정보 갱신하기
        /// Weather - FieldForm
        /// </summary>
        Weather = 0x14,

        /// <summary>
        /// 장면 실행하기
        /// SceneAct - StationAltForm
        /// </summary>
        SceneAct = 0x20,

        /// <summary>
        /// 장면 정보 저장하기
        /// SceneSave - StationAltForm
        /// </summary>
        SceneSave = 0x21,

        /// <summary>
        /// 장면 정보 삭제하기
        /// SceneDelete - StationAltForm
        /// </summary>
        SceneDelete = 0x22,

        /// <summary>
        /// 그룹 제어 구동하기
        /// GroupAct - StationAltForm
        /// </summary>
        GroupAct = 0x23,

        /// <summary>
        /// 그룹 제어 정보 저장하기
        /// GroupSave - StationAltForm
        /// </summary>
        GroupSave = 0x24,

        /// <summary>
        /// 그룹 제어 정보 삭제하기
        /// GroupDelete - StationAltForm
        /// </summary>
        GroupDelete = 0x25,

        /// <summary>
        /// 활성화
        /// Activate - StationListenForm
        /// </summary>
        Activate = 0x31,

        /// <summary>
        /// 비활성화
        /// Deactivate - StationListenForm
        /// </summary>
        Deactivate = 0x32,

        /// <summary>
        /// 리로드
        /// Reload - PlantManagerForm
        /// </summary>
        Reload = 0x33,

        /// <summary>
        /// 파일 패스를 생성하기
        /// Create - PlantManagerForm
        /// </summary>
        Create = 0x34,

        /// <summary>
        /// 파일 패스를 가져오기
        /// FilePath - PlantManagerForm
        /// </summary>
        FilePath = 0x36,

        /// <summary>
        /// 확인하기
        /// Has - DlgIODriverTableITab, PlantManagerForm
        /// </summary>
        Has = 0x37,

        /// <summary>
        /// 가능하게 하기
        /// Enable - DlgIODriverTableITab
        /// </summary>
        Enable = 0x38,

        /// <summary>
        /// 불가능하게 하기
        /// Disable - DlgIODriverTableITab
        /// </summary>
        Disable = 0x39,

        /// <summary>
        /// 사용자 바인드
        /// BindUser - DlgIODriverTableITab
        /// </summary>
        BindUser = 0x3A,

        /// <summary>
        /// 사용자 언바인드
        /// UnbindUser - DlgIODriverTableITab
        /// </summary>
        UnbindUser = 0x3B,

        /// <summary>
        /// 설비 바인드
        /// BindPlant - DlgIODriverTableITab
        /// </summary>
        BindPlant = 0x3C,

        /// <summary>
        /// 설비 언바인드
        /// UnbindPlant - DlgIODriverTableITab, PlantManagerForm
        /// </summary>
        UnbindPlant = 0x3D,

        /// <summary>
        /// 스테이션 바인드
        /// BindStation - DlgIODriverTableITab
        /// </summary>
        BindStation = 0x3E,

        /// <summary>
        /// 스테이션 언바인드
        /// UnbindStation - DlgIODriverTableITab
        /// </summary>
        UnbindStation = 0x3F,

        /// <summary>
        /// 노드 바인드
        /// BindNode - DlgIODriverTableITab
        /// </summary>
        BindNode = 0x40,

        /// <summary>
        /// 노드 언바인드
        /// UnbindNode - DlgIODriverTableITab, PlantManagerForm
        /// </summary>
        UnbindNode = 0x41,

        /// <summary>
        /// 누적 초기화
        /// ValueReset
        /// </summary>
        ValueReset = 0x42,

        /// <summary>
        /// 설비 다시 바인드
        /// RebindPlant - DlgIODriverTableITab
        /// </summary>
        RebindPlant = 0x43,

        /// <summary>
        /// 오프셋 변경하기
        /// OffsetChange - DlgDigitalPhotoFrame
        /// </summary>
        OffsetChange = 0x44,

        /// <summary>
        /// 태그 리로드
        /// ReloadTag - FieldForm
        /// </summary>
        ReloadTag = 0x45,

        /// <summary>
        /// 리셋
        /// Reset - DlgIODriverTableITab
        /// </summary>
        Reset = 0x46,

        /// <summary>
        /// 회원탈퇴
        /// UserWithdraw - AccountForm
        /// </summary>
        UserWithdraw = 0x50,

        /// <summary>
        /// 사용자 승인
        /// UserConfirm - UserForm
        /// </summary>
        UserConfirm = 0x51,

        /// <summary>
        /// 사용자 복원
        /// UserRecovery - UserForm
        /// </summary>
        UserRecovery = 0x52,

        /// <summary>
        /// 알림
        /// Notification - AlarmNotifierForm
        /// </summary>
        Notification = 0xA1,

        /// <summary>
        /// 알림무시
        /// Nock - FieldForm
        /// </summary>
        Nock = 0xA2,

        /// <summary>
        /// 모두 종료
        /// Clear - DlgListenerList
        /// </summary>
        Clear = 0xA3,

        /// <summary>
        /// 연결하기
        /// Connection - PlantManagerForm, NodeForm
        /// </summary>
        Connection = 0xC1,

        /// <summary>
        /// 연결끊기
        /// Disconnection - PlantManagerForm, NodeForm
        /// </summary>
        Disconnection = 0xC2,

        /// <summary>
        /// 연결 상태
        /// </summary>
        ConnectionStatus = 0xC3,

        /// <summary>
        /// 수신 상태
        /// </summary>
        ReceivedStatus = 0xC4,

        /// <summary>
        /// 설정하기
        /// Config - PlantManagerForm
        /// </summary>
        Config = 0xD1,

        /// <summary>
        /// 등록하기
        /// Registration
        /// </summary>
        Registration = 0xD2,

        /// <summary>
        /// 태그 변경을 마스터 PC로 전송
        /// </summary>
        UpdateToM = 0xE1,

        /// <summary>
        /// 태그 변경을 마스터 PC로부터 수신
        /// </summary>
        ChangeToM = 0xE2,

        /// <summary>
        /// 태그 변경을 슬레이브 PC로 전송
        /// </summary>
        UpdateToS = 0xE3,

        /// <summary>
        /// 태그 변경을 슬레이브 PC로부터 수신
        /// </summary>
        ChangeToS = 0xE4,

        /// <summary>
        /// 알림을 슬레이브 PC로 전송
        /// </summary>
        NotificationToS = 0xE5,

        /// <summary>
        /// 응답
        /// Ack
        /// </summary>
        Ack = 0xF0,

        /// <summary>
        /// 제어하기
        /// Module - DlgModuleWebInformation
        /// </summary>
        Module = 0xF1,

        /// <summary>
        /// 추적하기
        /// Tracing - PlantManagerForm
        /// </summary>
        Tracing = 0xF2,

        /// <summary>
        /// 상태 변경
        /// StatusChange
        /// </summary>
        StatusChange = 0xF3,

        /// <summary>
        /// 알림
        /// Information - PlantManagerForm
        /// </summary>
        Information = 0xF4,

        /// <summary>
        /// 로그
        /// Log
        /// </summary>
        Log = 0xF8,

    };

}
