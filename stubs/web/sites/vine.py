"""Stand-in for Vine: the vine.co post pages (postIdStr), api.vineapp.com's timelines of a post and
of a tag, and the media file a post names. A post has only a caption: its title and description."""
import re, urllib.parse
from server import site, catalogue, reply, json_reply, media, matching, by_id

VIDEOS = catalogue('vine')
VIDEOS += [
    {'id': 'bPup3Bbl5zQ', 'title': 'Puppy Chasing Bubbles', 'description': 'Puppy Chasing Bubbles'},
    {'id': 'bKit7Lsr2wE', 'title': 'Kitten Chasing Laser', 'description': 'Kitten Chasing Laser'},
    {'id': 'bPar9Sng4rT', 'title': 'Parrot Singing Along', 'description': 'Parrot Singing Along'},
]


def video(vid):
    return by_id(VIDEOS, vid)


def timeline(videos):
    return json_reply({'code': '', 'success': True, 'data': {'count': len(videos), 'records': [
        {'postIdStr': v['id'], 'description': v['description'], 'permalinkUrl': 'https://vine.co/v/' + v['id'],
         'videoUrl': 'https://vine.co/media/%s.mp4' % v['id']} for v in videos]}})


@site('api.vineapp.com')
def api(req):
    m = re.fullmatch(r'/timelines/(posts|tags)/([^/]+)', req.path)
    if m and m.group(1) == 'posts' and video(m.group(2)):
        return timeline([video(m.group(2))])
    if m and m.group(1) == 'tags':
        return timeline(matching(VIDEOS, urllib.parse.unquote(m.group(2)))[:int(req.query.get('size') or 20)])


@site('vine.co', 'www.vine.co', 'vine.com', 'www.vine.com')
def www(req):
    m = re.fullmatch(r'/(v|media)/([^/.]+)(\.mp4)?', req.path)
    v = m and video(m.group(2))
    if v and m.group(1) == 'media':
        return media('vine-' + v['id'], 'mp4')
    if v:
        return reply('<html><head><title>%s</title></head><body><script>\nvar post = {"postIdStr": "%s", "username": "stub"};\n'
                     '</script></body></html>' % (v['title'], v['id']))
