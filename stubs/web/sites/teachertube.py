"""Stand-in for TeacherTube (www.teachertube.com): video pages whose meta tags have unquoted
names (title, description, og:video: the media URL), and the media. The extension has no search."""
from html import escape
from server import site, catalogue, reply, media

VIDEOS = catalogue('teachertube')
VIDEOS += [
    {'id': '301245', 'title': 'Photosynthesis for Beginners', 'description': 'How plants make sugar from light.'},
    {'id': '301388', 'title': 'Fractions with Pizza', 'description': 'Adding fractions, one slice at a time.'},
]


@site('teachertube.com', 'www.teachertube.com')
def teachertube(req):
    if req.path.startswith('/media/'):
        return media('teachertube-' + req.path[7:].rsplit('.', 1)[0], 'mp4')
    # /video/{slug}-{id} or /viewVideo.php?video_id={id}
    v = next((v for v in VIDEOS if req.path.startswith('/video/') and req.path.rstrip('/').endswith(v['id'])
              or req.path == '/viewVideo.php' and req.query.get('video_id') == v['id']), None)
    if v:
        return reply('<html><head><title>%s</title><meta name=title content="%s"><meta name=description content="%s">'
                     '<meta property=og:video content="http://www.teachertube.com/media/%s.mp4"></head></html>'
                     % (escape(v['title']), escape(v['title']), escape(v['description']), v['id']))
